/*
 * Subscribes to ShowUiView broadcasts as soon as it is constructed and stays subscribed until
 * OnManualDestroy. Received events and per-frame updates trigger no action here.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.UiEvents;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerUi.PlayerHUD
{
    public class UiPlayerFullScreenPanelsController : UiPanelsControllerBase, IUiEventSubscriber
    {
        public UiPlayerFullScreenPanelsController()
        {
            UiEventsBroadcaster.Instance.Subscribe(UiEventType.ShowUiView, this);
        }

        public void ReceiveUiEvent(UiEventBase uiEvent)
        {
        }

        protected override void OnManualUpdate(float deltaTime)
        {
        }

        protected override void OnManualDestroy()
        {
            // Pairs with the constructor's subscription; without it the broadcaster keeps holding
            // this instance.
            UiEventsBroadcaster.Instance.Unsubscribe(UiEventType.ShowUiView, this);
        }
    }
}
