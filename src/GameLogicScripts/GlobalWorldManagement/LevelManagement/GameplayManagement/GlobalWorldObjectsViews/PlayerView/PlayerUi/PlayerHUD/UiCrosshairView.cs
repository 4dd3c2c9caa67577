/*
 * Hides the crosshair while an interaction's progress is under way and brings it back when a hint
 * is shown or hidden. It subscribes to interaction events on initialize and unsubscribes in
 * OnDestroy.
 */
namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerUi.PlayerHUD
{
	using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.UiEvents;
	using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.WidgetsUi;
	using UnityEngine;

	public class UiCrosshairView : UiBaseWidgetView, IUiEventSubscriber
	{
		[SerializeField] UISprite _crosshairSprite;

		protected override void OnInitialize()
		{
			UiEventsBroadcaster.Instance.Subscribe(UiEventType.InteractWithObject, this);
		}

		public void ReceiveUiEvent(UiEventBase uiEvent)
		{
			if (uiEvent.MessageType == UiEventType.InteractWithObject)
			{
				if (uiEvent.MessageName == "UpdateInteractProgress")
				{
					// CustomData must hold a boxed float. The crosshair is visible only near
					// either end: 0.005 shows it, 0.5 hides it, and 0.995 shows it.
					var isGlowing = (float) uiEvent.CustomData < .01f || (float) uiEvent.CustomData > .99f;
					_crosshairSprite.gameObject.SetActive(isGlowing);
				}
				else if (uiEvent.MessageName == "HideInteractionHint" || uiEvent.MessageName == "ShowInteractionHint")
				{
					// Either hint message restores the crosshair, so it does not stay hidden if
					// progress stopped partway.
					if (!_crosshairSprite.gameObject.activeSelf)
					{
						_crosshairSprite.gameObject.SetActive(true);
					}
				}
			}
		}

		void OnDestroy()
		{
			UiEventsBroadcaster.Instance.Unsubscribe(UiEventType.InteractWithObject, this);
		}
	}
}
