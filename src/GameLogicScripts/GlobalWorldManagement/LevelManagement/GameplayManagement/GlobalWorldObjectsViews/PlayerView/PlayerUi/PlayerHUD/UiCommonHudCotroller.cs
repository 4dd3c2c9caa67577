/*
 * Controls whether the info log panel is visible, driven by mode-change events. The constructor
 * creates the panel through DisplayManager, forces the HUD into Off and subscribes. ReceiveUiEvent
 * turns "CommonHudMode" messages into SetHudMode, which shows the log for OptionsAndLog and Full
 * and hides it otherwise. The owner must call ManualUpdate every frame and ManualDestroy to
 * unsubscribe and release the panel.
 */
namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerUi.PlayerHUD
{
	using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.UiEvents;
	using CoreScripts.DisplayManagement;
	using GameLogicScripts.GameDataManagement.CommonGameUi.ConcreteUiEvents;

	public class UiCommonHudCotroller : UiPanelsControllerBase, IUiEventSubscriber
	{
		UiInfoLogTextPanel _infoLogTextPanel;
		CommonHudMode _currentMode;

		public UiCommonHudCotroller()
		{
			_infoLogTextPanel = DisplayManager.Instance.ShowPanelView("InfoLogTextPanel", null, false) as UiInfoLogTextPanel;
			// Seeding with Full makes the following SetHudMode(Off) differ from the current mode,
			// so Hide actually runs; seeding with Off would hit the early return and skip the
			// Hide.
			_currentMode = CommonHudMode.Full;
			SetHudMode(CommonHudMode.Off);
			UiEventsBroadcaster.Instance.Subscribe(UiEventType.UiModeChange, this);
		}

		protected override void OnManualUpdate(float deltaTime)
		{
			// The panel is updated every frame, including while it is hidden.
			_infoLogTextPanel.ManualUpdate(deltaTime);
		}

		void SetHudMode(CommonHudMode commonHudMode)
		{
			// Asking again for the current mode does nothing.
			if (_currentMode == commonHudMode)
				return;
			_currentMode = commonHudMode;
			switch (_currentMode)
			{
				case CommonHudMode.Off:
					_infoLogTextPanel.Hide();
					break;
				case CommonHudMode.OptionsOnly:
					_infoLogTextPanel.Hide();
					break;
				case CommonHudMode.OptionsAndLog:
					_infoLogTextPanel.Show();
					break;
				case CommonHudMode.Full:
					_infoLogTextPanel.Show();
					break;
			}
		}
		
		public void ReceiveUiEvent(UiEventBase uiEvent)
		{
			switch (uiEvent.MessageType)
			{
				case UiEventType.UiModeChange:
					switch (uiEvent.MessageName)
					{
						case "CommonHudMode":
							var typedEvent = uiEvent as UiModeChangeMessage;
							// A payload that is not a CommonHudMode falls back to Off, which hides
							// the log.
							var mode = (typedEvent.ModeDescription is CommonHudMode)
								? (CommonHudMode) (typedEvent.ModeDescription)
								: CommonHudMode.Off;
							SetHudMode(mode);
							break;
					}

					break;
			}
		}

		protected override void OnManualDestroy()
		{
			UiEventsBroadcaster.Instance.Unsubscribe(UiEventType.UiModeChange, this);
			_infoLogTextPanel.ManualDestroy();
		}
	}
}
