/*
 * Base button view. Initialize stores the linked view and hooks the game object's click and press
 * events. While Enabled is false, every event is dropped. Otherwise a click runs
 * BeforeButtonClicked, notifies LinkedView, then runs AfterOnButtonClicked. A press change
 * notifies LinkedView, then runs AfterOnButtonPressed, which gives subclasses hooks on both sides
 * of the notification. The remaining members read or set the colour, sprite and text of the
 * background, icon and label, and show or hide the root.
 */
using DG.Tweening;
using GameLogicScripts.GameDataManagement.CommonGameUi.UiHelpScripts;
using UnityEngine;

namespace CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.ButtonsUi
{
    public class UiButtonController : UiBaseView
    {
        [SerializeField] protected UISprite BackgroundSprite;
        [SerializeField] protected UISprite IconSprite;
        [SerializeField] protected UILabel Label;

        /// <summary>
        /// Set in Initialize, the same call that attaches the handlers which use it.
        /// </summary>
        protected IUiButtonLinkedView LinkedView;

        /// <summary>
        /// Last press state passed on; a repeated event with the same state is ignored, so
        /// LinkedView hears each change once.
        /// </summary>
        protected bool PressedState;
        /// <summary>
        /// Gates all input: true after Initialize and Show, false after Hide.
        /// </summary>
        protected bool Enabled;

        public void Initialize(IUiButtonLinkedView linkedView)
        {
            LinkedView = linkedView;
            // Handlers are added with +=, so each call to Initialize attaches another copy of
            // both.
            UIEventListener.Get(gameObject).onClick += OnButtonClicked;
            UIEventListener.Get(gameObject).onPress += OnButtonPressed;

            Enabled = true;
            // Runs after LinkedView and Enabled are set, so subclass setup can rely on both.
            OnInitialize();
        }

        protected virtual void OnInitialize()
        {
        }

        void OnButtonPressed(GameObject go, bool state)
        {
            if (!Enabled)
                return;

            if (PressedState == state)
                return;
            PressedState = state;

            LinkedView.ButtonPressed(this, state);

            AfterOnButtonPressed();
        }

        protected virtual void AfterOnButtonPressed()
        {
        }

        void OnButtonClicked(GameObject go)
        {
            if (!Enabled)
                return;

            // Runs first so subclasses update their own state before LinkedView reads it.
            BeforeButtonClicked();
            LinkedView.ButtonClicked(this);

            AfterOnButtonClicked();
        }

        protected virtual void BeforeButtonClicked()
        {
        }

        protected virtual void AfterOnButtonClicked()
        {
        }

        #region UiSetters

        public UISprite GetBackgroundSprite()
        {
            return BackgroundSprite;
        }

        public UISprite GetIconSprite()
        {
            return IconSprite;
        }

        public void TweenScaleX(float target, float time)
        {
            // Scales only the background transform along X over time seconds.
            BackgroundSprite.cachedTransform.DOScaleX(target, time);
        }

        public void TweenPressAnimation()
        {
            // Shrinks the background to 0.9 in 0.1 s, then returns it to 1 in 0.1 s, 0.2 s in all.
            // Both steps set absolute scales, so any X scale left by TweenScaleX ends at 1.
            var seq = DOTween.Sequence();
            seq.Append(BackgroundSprite.cachedTransform.DOScale(0.9f, 0.1f));
            seq.Append(BackgroundSprite.cachedTransform.DOScale(1f, 0.1f));
        }

        public void SetIconSpriteColor(Color color)
        {
            if (IconSprite != null)
                IconSprite.color = color;
            else Debug.LogWarning("Icon sprite is null");
        }

        public void SetBackgroundSpriteColor(Color color)
        {
            if (BackgroundSprite != null)
                BackgroundSprite.color = color;
            else Debug.LogWarning("Background Sprite is null");
        }

        public void SetLabelColor(Color color)
        {
            if (Label != null)
                Label.color = color;
            else Debug.LogWarning("Label is null");
        }

        /// <summary>
        /// Content types other than these three are ignored.
        /// </summary>
        public void SetContentColor(UiButtonContentType buttonContentType, Color colorToChange)
        {
            if (buttonContentType == UiButtonContentType.BackgroundSprite)
            {
                SetBackgroundSpriteColor(colorToChange);
            }
            else if (buttonContentType == UiButtonContentType.IconSprite)
            {
                SetIconSpriteColor(colorToChange);
            }
            else if (buttonContentType == UiButtonContentType.Label)
            {
                SetLabelColor(colorToChange);
            }
        }

        /// <summary>
        /// Unlike the setters, these reads expect the field to be assigned. A type that matches
        /// none of the three gives white.
        /// </summary>
        public Color GetContentColor(UiButtonContentType buttonContentType)
        {
            if (buttonContentType == UiButtonContentType.BackgroundSprite)
            {
                return BackgroundSprite.color;
            }

            if (buttonContentType == UiButtonContentType.IconSprite)
            {
                return IconSprite.color;
            }

            if (buttonContentType == UiButtonContentType.Label)
            {
                return Label.color;
            }

            return Color.white;
        }

        public void SetIconSprite(string icon)
        {
            if (IconSprite != null)
            {
                GameHelper.SetSprite(IconSprite, icon);
                // Re-enables the icon in case DisableIconSprite hid it.
                IconSprite.enabled = true;
            }
            else Debug.LogWarning("Icon Sprite is null");
        }

        public void DisableIconSprite()
        {
            IconSprite.enabled = false;
        }

        public void SetLabelText(string textToSet)
        {
            if (Label != null)
                Label.text = textToSet;
            else Debug.LogWarning("Label is null");
        }

        public void Show()
        {
            Enabled = true;
            MainRoot.SetActive(true);
        }

        public void Hide()
        {
            // Enabled follows visibility, so a hidden button ignores clicks and presses.
            Enabled = false;
            MainRoot.SetActive(false);
        }

        #endregion
    }
}
