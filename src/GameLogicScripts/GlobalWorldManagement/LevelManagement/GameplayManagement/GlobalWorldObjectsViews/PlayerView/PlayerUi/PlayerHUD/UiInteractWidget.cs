/*
 * Shows an interaction hint's title and progress bar in response to InteractWithObject events. A
 * hint message sets the title and hides the bar, a progress message fills the bar, and a hide
 * message disables the widget. The widget starts disabled.
 */
namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerUi.PlayerHUD
{
	using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.UiEvents;
	using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.WidgetsUi;
	using UnityEngine;

	public class UiInteractWidget : UiBaseWidgetView, IUiEventSubscriber
	{
		[SerializeField] UILabel _title;
		[SerializeField] UISprite _background;
		[SerializeField] UISprite _progress;

		protected override void OnInitialize()
		{
			UiEventsBroadcaster.Instance.Subscribe(UiEventType.InteractWithObject, this);
			Disable(false);
		}

		public void ReceiveUiEvent(UiEventBase uiEvent)
		{
			if (uiEvent.MessageType == UiEventType.InteractWithObject)
			{
				if (uiEvent.MessageName == "UpdateInteractProgress")
				{
					_progress.enabled = true;
					_background.enabled = true;
					// Progress is clamped to the range 0 to 1, and the bar's alpha follows the
					// fill. A value of 1.3 gives a full, opaque bar, 0.25 fills a quarter at alpha
					// 0.25, and a negative value leaves the bar empty and invisible.
					_progress.fillAmount = Mathf.Clamp01((float) uiEvent.CustomData);
					_progress.alpha = _progress.fillAmount;
				}

				if (uiEvent.MessageName == "ShowInteractionHint")
				{
					// The hint text comes from CustomData as a string, and the bar and background
					// stay hidden until the first progress update.
					Enable();
					_title.text = (string) uiEvent.CustomData;
					_progress.enabled = false;
					_background.enabled = false;
				}
				else if (uiEvent.MessageName == "HideInteractionHint")
				{
					Disable(false);
				}
			}
		}

		protected override void OnManualDestroy()
		{
			UiEventsBroadcaster.Instance.Unsubscribe(UiEventType.InteractWithObject, this);
		}
	}
}
