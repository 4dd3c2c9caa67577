/*
 * Routes taps on the HUD action buttons into the game. The PDA and help buttons react to clicks,
 * and the two use buttons react to press and release. OnInitialize links each button back to this
 * view. The button controllers then call ButtonClicked or ButtonPressed here, which identify the
 * sender by reference against the serialized fields and forward to the event bus, the display
 * manager or the UI broadcaster.
 */
namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerUi.PlayerHUD
{
	using System.Collections.Generic;
	using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
	using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.UiEvents;
	using CoreScripts.DisplayManagement;
	using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.ButtonsUi;
	using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.WidgetsUi;
	using GameLogicScripts.GameDataManagement.CommonGameUi.ConcreteUiEvents;
	using UnityEngine;

	public class UiActionButtonsView : UiBaseWidgetView, IUiButtonLinkedView
	{
    	[SerializeField] UiResourceIncomeWidgetView _resourceIncomeWidgetView;
    	
		[SerializeField] UiButtonController _useButton;
		[SerializeField] UiButtonController _useButtonRight;
		[SerializeField] UiToolSelectionWidget _toolSelectionWidget;
		[SerializeField] UiButtonController _showPdaButton;
		[SerializeField] UiButtonController _showHelpDialogButton;

		/// <summary>
		/// Each button must be initialized with this view before it can report back here; the tool
		/// selection widget is initialized without a link.
		/// </summary>
		protected override void OnInitialize()
		{
			_useButtonRight.Initialize(this);
			_useButton.Initialize(this);
			_toolSelectionWidget.Initialize();
			_showPdaButton.Initialize(this);
			_showHelpDialogButton.Initialize(this);
		}

		/// <summary>
		/// Clicks from the use buttons, or from any other button, fall through both checks and are
		/// ignored; the use buttons act only through ButtonPressed.
		/// </summary>
		public void ButtonClicked(UiButtonController button)
		{
			if (button == _showPdaButton)
			{
				OnShowPdaButtonClicked();
			}
			else if (button == _showHelpDialogButton)
			{
				OnShowHelpDialogButtonClicked();
			}
		}

		void OnShowPdaButtonClicked()
		{
			// This goes through EventBus on the InventoryEvents topic, not through the UI
			// broadcaster that the other buttons use.
			EventBus.Instance.Publish(Topic.InventoryEvents, new BaseEventBusMessage(Topic.InventoryEvents, "SelectPda"));
		}

		void OnShowHelpDialogButtonClicked()
		{
			// The close timer is passed as a boxed float 0 in the dialog's show parameters.
			DisplayManager.Instance.ShowDialogView("TutorialDialogView", new Dictionary<string, object> {{"close_timer", 0f}});
		}

		/// <summary>
		/// Both use buttons publish the same message, so subscribers cannot tell left from right;
		/// the pressed flag is passed through unchanged.
		/// </summary>
		public void ButtonPressed(UiButtonController button, bool pressed)
		{
			if (button == _useButton || button == _useButtonRight)
				OnUseButtonPressed(pressed);
		}

		void OnUseButtonPressed(bool pressed)
		{
			UiEventsBroadcaster.Instance.Publish(UiEventType.UiButtonPressed, new UiButtonPressedMessage("UseButtonPressed", pressed));
		}
	}
}
