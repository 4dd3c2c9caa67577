/*
 * Gameplay HUD screen. On initialize it builds the full-screen panel, common HUD and controls HUD
 * controllers, opens the screen effects panel and publishes the starting UI modes. Each frame it
 * forwards the update to the three controllers, and on close it destroys them along with the
 * effects panel.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.UiEvents;
using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers;
using GameLogicScripts.GameDataManagement.CommonGameUi.ConcreteUiEvents;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerUi.PlayerHUD;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerUi
{
    public class GamePlayScreenView : UiBaseScreenView
    {
        private UiPlayerFullScreenPanelsController _playerFullScreenPanels;
        private UiCommonHudCotroller _commonHud;
        private UiControlsHudController _controlsHud;

        private UiScreenEffectsPanel _screenEffectsPanel;
        
        protected override void OnInitialize()
        {
            _playerFullScreenPanels = new UiPlayerFullScreenPanelsController();
            _commonHud = new UiCommonHudCotroller();
            _controlsHud = new UiControlsHudController();
            
            // The panel is kept so OnClose can destroy it together with the controllers.
            _screenEffectsPanel = ShowPanelView("ScreenEffectsPanel") as UiScreenEffectsPanel;

            //Send messages to controllers
            var message = new UiModeChangeMessage("CommonHudMode", CommonHudMode.Full);
            // The controllers are constructed above, before these mode messages go out. Any
            // subscription made in their constructors therefore receives the full common HUD,
            // character controls and empty-hands modes.
            UiEventsBroadcaster.Instance.Publish(UiEventType.UiModeChange, message);
            

            message = new UiModeChangeMessage("ControlsHudMode", ControlsHudMode.Character);
            UiEventsBroadcaster.Instance.Publish(UiEventType.UiModeChange, message);
            message = new UiModeChangeMessage("PlayerControlsMode", PlayerControlsMode.EmptyHands);
            UiEventsBroadcaster.Instance.Publish(UiEventType.UiModeChange, message);
        }

        protected override void OnManualUpdate(float deltaTime)
        {
            _playerFullScreenPanels.ManualUpdate(deltaTime);
            _commonHud.ManualUpdate(deltaTime);
            _controlsHud.ManualUpdate(deltaTime);
        }

        protected override void OnClose()
        {
            _playerFullScreenPanels.ManualDestroy();
            _commonHud.ManualDestroy();
            _controlsHud.ManualDestroy();
            
            _screenEffectsPanel.ManualDestroy();
        }
    }
}
