/*
 * Handles the controls used while placing an item on the ground: rotate-left and rotate-right
 * buttons, a cancel button and a drag panel. Horizontal drags become rotation-angle events, and
 * button clicks become named UI events. SetMode turns the rotation controls on or off, while the
 * cancel button is left alone. OnInitialize wires the drag handler and links the buttons to this
 * view.
 */
namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerUi.PlayerHUD
{
	using System;
	using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.UiEvents;
	using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.ButtonsUi;
	using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.WidgetsUi;
	using GameLogicScripts.GameDataManagement.CommonGameUi.ConcreteUiEvents;
	using UnityEngine;

	public class UiGroundplacedButtonsView : UiBaseWidgetView, IUiButtonLinkedView
	{
		public UiButtonController RotateRightItemButton;
		public UiButtonController RotateLeftItemButton;
		public TouchPanelWidget RotatingObjectsWidget;
		public UiButtonController CancelButton;

		protected override void OnInitialize()
		{
			RotatingObjectsWidget.Initialize();
			RotatingObjectsWidget.OnDragHandler += OnDragHandler;

			RotateRightItemButton.Initialize(this);
			RotateLeftItemButton.Initialize(this);
			CancelButton.Initialize(this);
		}

		/// <summary>
		/// Only the horizontal drag is used, halved. A delta.x of 4 publishes an angle of 2, while
		/// a delta.x of 0.15 gives 0.075 and is dropped, so any drag with a magnitude of 0.2 or
		/// less is ignored.
		/// </summary>
		void OnDragHandler(GameObject arg1, Vector2 deltaVector)
		{
			var delta = deltaVector.x * .5f;
			if(Math.Abs(delta) > .1f)
				UiEventsBroadcaster.Instance.Publish(UiEventType.UiTouchWidgetDrag, new UiEventBase(UiEventType.UiTouchWidgetDrag, "RotateItemTemplateByAngle", delta));
		}

		/// <summary>
		/// Each button maps to its own message name; clicks from any other button publish nothing.
		/// </summary>
		public void ButtonClicked(UiButtonController button)
		{
			if (button == RotateRightItemButton)
			{
				UiEventsBroadcaster.Instance.Publish(UiEventType.UiButtonClicked, new UiEventBase(UiEventType.UiButtonClicked, "RotateToRightButtonClicked"));
			}
			else if(button == RotateLeftItemButton)
			{
				UiEventsBroadcaster.Instance.Publish(UiEventType.UiButtonClicked, new UiEventBase(UiEventType.UiButtonClicked, "RotateToLeftButtonClicked"));
			}
			else if (button == CancelButton)
			{
				UiEventsBroadcaster.Instance.Publish(UiEventType.UiButtonClicked, new UiEventBase(UiEventType.UiButtonClicked, "CancelPlaceButtonClicked"));
			}
		}

		/// <summary>
		/// Press and release are not used by these buttons.
		/// </summary>
		public void ButtonPressed(UiButtonController button, bool pressed)
		{
			
		}

		/// <summary>
		/// The cancel button is not touched, so it stays in whatever state it was in under either
		/// mode.
		/// </summary>
		public void SetMode(bool withRotationButtons)
		{
			if (withRotationButtons)
			{
				RotateRightItemButton.Show();
				RotateLeftItemButton.Show();
				RotatingObjectsWidget.Enable();
			}
			else
			{
				RotateRightItemButton.Hide();
				RotateLeftItemButton.Hide();
				RotatingObjectsWidget.Disable();
			}
		}
	}
}
