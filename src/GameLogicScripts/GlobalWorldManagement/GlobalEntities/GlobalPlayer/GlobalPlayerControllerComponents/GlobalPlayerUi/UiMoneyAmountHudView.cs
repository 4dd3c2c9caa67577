/*
 * A HUD widget shows the player's total hard-currency amount and opens the in-game shop panel when
 * its button is clicked. It reads the total once on initialize, then follows "money_changed"
 * messages on the money topic of the event bus until it is destroyed.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using CoreScripts.DataManagement.GameUtilitiesManagement.ShopManagement;
using CoreScripts.DisplayManagement;
using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.WidgetsUi;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.GlobalPlayerUi
{
    public class UiMoneyAmountHudView : UiBaseWidgetView, ISubscriber
    {
        public GameObject OpenShopButton;
        public UILabel MoneyAmountLabel;

        protected override void OnInitialize()
        {
            EventBus.Instance.Subscribe(Topic.MoneyEvents, this);
            MoneyAmountLabel.text = HardCurrency.Instance.GetTotalMoneyAmount().ToString();

            UIEventListener.Get(OpenShopButton).onClick += OnOpenShopClicked;
        }

        public void ReceiveMessage(BaseEventBusMessage baseMessage)
        {
            if (baseMessage.MessageType == Topic.MoneyEvents && baseMessage.MessageName == "money_changed")
            {
                // The message's custom data is unboxed to int, so a publisher sending another type
                // would throw InvalidCastException here.
                MoneyAmountLabel.text = ((int) baseMessage.CustomData).ToString();
            }
        }

        private void OnOpenShopClicked(GameObject go)
        {
            DisplayManager.Instance.ShowPanelView("IngameShopPanel", null, false);
        }

        private void OnDestroy()
        {
            // Unsubscribing in Unity's OnDestroy stops the bus from calling a destroyed view.
            EventBus.Instance.Unsubscribe(Topic.MoneyEvents, this);
        }
    }
}
