/*
 * Shows player notifications. On initialize it sets up the notification widget, subscribes to
 * ShowNotification events and starts hidden. Messages named "ShowPlayerNotification" are forwarded
 * with their text and show time. The widget is advanced through ManualUpdate, which the common HUD
 * controller calls every frame.
 */
namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerUi.PlayerHUD
{
	using System.Collections.Generic;
	using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.UiEvents;
	using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers;
	using GameLogicScripts.GameDataManagement.CommonGameUi.ConcreteUiEvents;
	using UnityEngine;

	public class UiInfoLogTextPanel : UiBasePanelView, IUiEventSubscriber
	{
		[SerializeField] NotificationWidgetView _notificationWidgetView;

		protected override void OnInitialize(Dictionary<string, object> showParams)
		{
			_notificationWidgetView.Initialize();
			
			UiEventsBroadcaster.Instance.Subscribe(UiEventType.ShowNotification, this);
			// The panel starts hidden; UiCommonHudCotroller shows or hides it according to the HUD
			// mode.
			Hide();
		}

		/// <summary>
		/// Direct callers get a default timeout of 3.
		/// </summary>
		public void ShowNotification(string text, float timeout = 3)
		{
			_notificationWidgetView.ShowNotification(text, timeout);
		}

		public void ReceiveUiEvent(UiEventBase uiEvent)
		{
			switch (uiEvent.MessageType)
			{
				case UiEventType.ShowNotification:
					switch (uiEvent.MessageName)
					{
						case "ShowPlayerNotification":
							// The text and show time come from the typed notification message.
							var typedEvent = uiEvent as UiShowNotificationMessage;
							ShowNotification(typedEvent.MessageText, typedEvent.ShowTime);
							break;
					}

					break;
			}
		}

		protected override void OnManualUpdate(float deltaTime)
		{
			_notificationWidgetView.ManualUpdate(deltaTime);
		}

		/// <summary>
		/// This only removes the subscription; the notification widget is not torn down here.
		/// </summary>
		protected override void OnManualDestroy()
		{
			UiEventsBroadcaster.Instance.Unsubscribe(UiEventType.ShowNotification, this);
		}
	}
}
