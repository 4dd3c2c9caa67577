/*
 * Drops a notification banner 158 units below its resting position with a bouncing tween, counts
 * down the timeout once it has landed, then slides it back in 0.2 seconds. _showProcess and
 * _hideProcess track these phases. A new notification that arrives while one is displayed resets
 * the tweens and the position first.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions;
using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.WidgetsUi;
using DG.Tweening;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerUi.PlayerHUD
{
    public class NotificationWidgetView : UiBaseWidgetView
    {
        [SerializeField]
        private UILabel _label;

        [SerializeField]
        private UIWidget _widget;

        private float _timer;
        private bool _showProcess;
        private bool _hideProcess;

        private Tweener _showingTween;
        private Tweener _hidingTween;

        private Vector3 _defaultPos;
        private Vector3 _showingPos;

        protected override void OnInitialize()
        {
            _defaultPos = _widget.cachedTransform.localPosition;
            _showingPos = _widget.cachedTransform.localPosition + Vector3.down*158;
        }

        /// <summary>
        /// The default timeout of 3 seconds counts only from the moment the drop tween finishes.
        /// </summary>
        public void ShowNotification(string text, float timeout = 3.0f)
        {
            if (_showProcess)
            {
                ResetNotification();
            }
            OnShowNotification(text, timeout);
        }

        private void ResetNotification()
        {
            // Both tweens are killed before the position reset so that neither keeps moving the
            // widget afterwards.
            _showingTween.Kill();
            _hidingTween.Kill();

            _showProcess = false;
            _hideProcess = false;
            _widget.cachedTransform.localPosition = _defaultPos;
        }

        private void OnShowNotification(string text, float timeout)
        {
            _timer = timeout;
            _label.text = text.ToUpper();

            _hideProcess = false;
            // _showProcess turns true only when the 0.7-second drop completes, which is also when
            // the device vibrates.
            _showingTween = _widget.cachedTransform.DOLocalMove(_showingPos, 0.7f).SetEase(Ease.OutBounce)
                .OnComplete(() =>
                {
                    _showProcess = true;
                    AndroidUtilities.VibratorWrapper.Vibrate(0.07f);
                });
        }

        protected override void OnManualUpdate(float timeDelta)
        {
            if (_showProcess)
            {
                _timer -= Time.deltaTime;
                // Hide clears _showProcess, so the countdown stops after this call, and
                // _hideProcess keeps a second hide from starting.
                if (_timer <= 0.0f && !_hideProcess)
                {
                    Hide();
                }
            }
        }

        private void Hide()
        {
            _hideProcess = true;
            _showProcess = false;
            _hidingTween = _widget.cachedTransform.DOLocalMove(_defaultPos, 0.2f)
                .OnComplete(() =>
                {
                    _showProcess = false;
                    _hideProcess = false;
                });
        }
    }
}
