/*
 * Groups the on-screen movement controls: the interaction hint, the crosshair, the joystick and
 * the jump button. Initialization links the jump button to this view and initializes the other
 * three. A jump click becomes a "JumpButtonClicked" UI event.
 */
namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerUi.PlayerHUD
{
	using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.UiEvents;
	using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.ButtonsUi;
	using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.WidgetsUi;
	using GameLogicScripts.GameDataManagement.CommonGameUi.ConcreteUiEvents;
	using UnityEngine;

	public class UiCommonPlayerControlsView : UiBaseWidgetView, IUiButtonLinkedView
	{
		[SerializeField] UiInteractWidget _interactWidget;
		[SerializeField] UiCrosshairView _crosshairView;
		[SerializeField] UiJoystickController _uiJoystickController;
		[SerializeField] UiButtonController _jumpButton;
		
		
		protected override void OnInitialize()
		{
			_jumpButton.Initialize(this);
			_interactWidget.Initialize();
			_crosshairView.Initialize();
			_uiJoystickController.Initialize();
		}
		
		public void ButtonClicked(UiButtonController button)
		{
			if (button == _jumpButton)
			{
				OnJumpButtonClicked();
			}
		}

		/// <summary>
		/// Press and release from the jump button are ignored; only a completed click counts.
		/// </summary>
		public void ButtonPressed(UiButtonController button, bool pressed)
		{
			
		}
		
		void OnJumpButtonClicked()
		{
			UiEventsBroadcaster.Instance.Publish(UiEventType.UiButtonClicked, new UiEventBase(UiEventType.UiButtonClicked, "JumpButtonClicked"));
		}

		/// <summary>
		/// The joystick is not destroyed here; it unsubscribes itself in its own OnDestroy.
		/// </summary>
		protected override void OnManualDestroy()
		{
			_interactWidget.ManualDestroy();
			_crosshairView.ManualDestroy();
		}
	}
}
