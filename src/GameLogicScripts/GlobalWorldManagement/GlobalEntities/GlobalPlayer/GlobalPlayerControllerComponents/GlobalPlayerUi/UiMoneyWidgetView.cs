/*
 * A money widget similar to the HUD view subscribes to money events on initialize. It styles its
 * icon as a yellow dollar sprite sized from its original height and shows the current total. Later
 * "money_changed" messages replace the label text with the int carried in the message.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using CoreScripts.DataManagement.GameUtilitiesManagement.ShopManagement;
using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.WidgetsUi;
using GameLogicScripts.GameDataManagement.CommonGameUi.UiHelpScripts;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.GlobalPlayerUi
{
    public class UiMoneyWidgetView : UiBaseWidgetView, ISubscriber
    {
        [SerializeField] private UILabel _moneyAmountLabel;
        [SerializeField] private UISprite _moneyIcon;

        protected override void OnInitialize()
        {
            EventBus.Instance.Subscribe(Topic.MoneyEvents, this);

            // The height is captured before the sprite is swapped, so the sizing helper works from
            // the height the widget had in the scene.
            int spriteHeight = _moneyIcon.height;
            _moneyIcon.spriteName = "dollar_icon_flat";
            _moneyIcon.color = new Color(1, .85f, 0);
            GameHelper.SetSpriteSizeByHeight(_moneyIcon, spriteHeight, spriteHeight);

            _moneyAmountLabel.text = HardCurrency.Instance.GetTotalMoneyAmount().ToString();

            // The click handler is attached to the widget's own GameObject, not to a child button.
            UIEventListener.Get(gameObject).onClick += OnMoneyClicked;
        }

        public void ReceiveMessage(BaseEventBusMessage baseMessage)
        {
            if (baseMessage.MessageType == Topic.MoneyEvents && baseMessage.MessageName == "money_changed")
            {
                _moneyAmountLabel.text = ((int) baseMessage.CustomData).ToString();
            }
        }

        private void OnMoneyClicked(GameObject go)
        {
        }

        private void OnDestroy()
        {
            EventBus.Instance.Unsubscribe(Topic.MoneyEvents, this);
        }
    }
}
