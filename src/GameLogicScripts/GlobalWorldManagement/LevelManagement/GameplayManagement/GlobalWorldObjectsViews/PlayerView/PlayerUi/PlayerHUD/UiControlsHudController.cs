/*
 * Shows the player controls panel only in Character mode. The constructor creates the panel, hides
 * it, starts in Off and subscribes to mode changes. Events named "ControlsHudMode" go to
 * SetControlsMode. The panel is updated each frame only while in Character mode, and ManualDestroy
 * unsubscribes and releases the panel.
 */
namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerUi.PlayerHUD
{
	using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.UiEvents;
	using CoreScripts.DisplayManagement;
	using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.WidgetsUi;
	using GameLogicScripts.GameDataManagement.CommonGameUi.ConcreteUiEvents;

	public class UiControlsHudController : UiPanelsControllerBase, IUiEventSubscriber
	{
		ControlsHudMode _currentMode;
		UiPlayerControlsPanel _playerControlsPanel;
		
		
		public UiControlsHudController()
		{
			_playerControlsPanel = DisplayManager.Instance.ShowPanelView("PlayerControlsPanel", null, false) as UiPlayerControlsPanel;
			// The explicit Hide is needed because SetControlsMode only shows or hides the panel
			// when entering or leaving Character, and the starting mode is Off.
			_playerControlsPanel.Hide();
			_currentMode = ControlsHudMode.Off;
			UiEventsBroadcaster.Instance.Subscribe(UiEventType.UiModeChange, this);
		}

		protected override void OnManualUpdate(float deltaTime)
		{
			// Skips per-frame updates while the panel is hidden.
			if(_currentMode == ControlsHudMode.Character)
				_playerControlsPanel.ManualUpdate(deltaTime);
		}

		/// <summary>
		/// Example: going from Off to Character shows the panel, and from Character to Off hides
		/// it. A switch between two non-Character modes only records the new mode, and repeating
		/// the current mode returns at once.
		/// </summary>
		public void SetControlsMode(ControlsHudMode controlsMode)
		{
			if (_currentMode == controlsMode)
				return;

			if(_currentMode == ControlsHudMode.Character)
				_playerControlsPanel.Hide();

			_currentMode = controlsMode;
			
			if(_currentMode == ControlsHudMode.Character)
				_playerControlsPanel.Show();
		}
		
		public void ReceiveUiEvent(UiEventBase uiEvent)
		{
			switch (uiEvent.MessageType)
			{
				case UiEventType.UiModeChange:
					switch (uiEvent.MessageName)
					{
						case "ControlsHudMode":
							var typedEvent = uiEvent as UiModeChangeMessage;
							// A payload that is not a ControlsHudMode falls back to Off, which
							// hides the panel if it was shown.
							var mode = (typedEvent.ModeDescription is ControlsHudMode) ?
								(ControlsHudMode)(typedEvent.ModeDescription) : ControlsHudMode.Off;
							SetControlsMode(mode);
							break;
					}

					break;
			}
		}

		protected override void OnManualDestroy()
		{
			UiEventsBroadcaster.Instance.Unsubscribe(UiEventType.UiModeChange, this);
			_playerControlsPanel.ManualDestroy();
		}
	}
}
