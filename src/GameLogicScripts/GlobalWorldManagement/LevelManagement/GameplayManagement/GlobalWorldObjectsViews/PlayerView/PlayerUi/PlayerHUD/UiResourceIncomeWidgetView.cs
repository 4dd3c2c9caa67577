/*
 * Shows a short pop-up toast for item drops, item additions and log messages. ReceiveUiEvent
 * routes each message type to one of two methods. SetItem fills the icon, the localized name and a
 * "+amount" label from the item. SetData takes raw strings instead. Both restart one shared fade
 * coroutine, so a new message cuts the previous toast short and gets the full display time itself.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.UiEvents;
using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.WidgetsUi;
using GameLogicScripts.GameDataManagement.CommonGameUi.ConcreteUiEvents;
using GameLogicScripts.GameDataManagement.CommonGameUi.UiHelpScripts;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;
using System.Collections;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerUi.PlayerHUD
{
    public class UiResourceIncomeWidgetView : UiBaseWidgetView, IUiEventSubscriber
    {
        #region Serialize Fields
        [SerializeField]
        private UISprite _resourceIcon;
        [SerializeField]
        private UILabel _resourceNameLabel;
        [SerializeField]
        private UILabel _resChangedAmount;
        #endregion Serialize Fields

        /// <summary>
        /// Handle of the running show/hide coroutine. It is kept so a newer message or destruction
        /// can stop it before it disables the widget.
        /// </summary>
        private Coroutine _fadeCoroutine;

        private void SetItem(ItemBase addedItem, int amount)
        {
            // Stops the old timer so it cannot hide the widget partway through the new message.
            if (_fadeCoroutine != null)
            {
                StopCoroutine(_fadeCoroutine);
            }

            _resourceIcon.enabled = true;
            GameHelper.SetSprite(_resourceIcon, addedItem.BaseProperties.Icon);
            _resourceNameLabel.text = Localization.Get(addedItem.BaseProperties.LocalizedName);
            // Always prefixed with a plus, for example amount 5 shows "+5".
            _resChangedAmount.text = "+" + amount;

            Enable();

            _fadeCoroutine = StartCoroutine(FadeCoroutine());
        }

        private void SetData(string spriteName, string amountLabelText, string nameLabelText)
        {
            if (_fadeCoroutine != null)
            {
                StopCoroutine(_fadeCoroutine);
            }

            // A null or empty sprite name hides the icon instead of setting a sprite, which is how
            // log messages appear with no icon.
            if (string.IsNullOrEmpty(spriteName))
            {
                _resourceIcon.enabled = false;
            }
            else
            {
                _resourceIcon.enabled = true;
                GameHelper.SetSprite(_resourceIcon, spriteName);
            }

            _resourceNameLabel.text = nameLabelText;
            _resChangedAmount.text = amountLabelText;

            Enable();

            _fadeCoroutine = StartCoroutine(FadeCoroutine());
        }

        /// <summary>
        /// Scales up to 1.25 over 0.2 s, then starts scaling back to 1 over 0.2 s while waiting 1.8
        /// s. The widget therefore hides about 2.0 s after the message arrives.
        /// </summary>
        private IEnumerator FadeCoroutine()
        {
            TweenScale.Begin(MainRoot.gameObject, 0.2f, new Vector3(1.25f, 1.25f, 1.25f));

            yield return new WaitForSeconds(0.2f);

            TweenScale.Begin(MainRoot.gameObject, 0.2f, Vector3.one);

            yield return new WaitForSeconds(1.8f);

            Disable(false);

            yield break;
        }

        /// <summary>
        /// Stops the timer when the component is destroyed, so it does not call Disable afterwards.
        /// </summary>
        private void OnDestroy()
        {
            if (_fadeCoroutine != null)
            {
                StopCoroutine(_fadeCoroutine);
            }
        }

        #region IUiEventSubscriber Implementation
        public void ReceiveUiEvent(UiEventBase uiEvent)
        {
            if (uiEvent.MessageType == UiEventType.OnItemDrop)
            {
                UiOnItemDropMessage itemDropMessage = uiEvent as UiOnItemDropMessage;

                SetItem(itemDropMessage.Item, itemDropMessage.Amount);
            }
            else if (uiEvent.MessageType == UiEventType.OnItemAdd)
            {
                UiOnItemAddMessage itemAddMessage = uiEvent as UiOnItemAddMessage;

                SetItem(itemAddMessage.Item, itemAddMessage.Amount);
            }
            else if (uiEvent.MessageType == UiEventType.ShowLogText)
            {
                UiShowLogTextMessage showLogTextMessage = uiEvent as UiShowLogTextMessage;

                // Log text is shown as given, not passed through Localization, with no icon and an
                // empty amount label.
                SetData(string.Empty, string.Empty, showLogTextMessage.MessageText);
            }
        }
        #endregion IUiEventSubscriber Implementation
    }
}
