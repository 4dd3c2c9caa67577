/*
 * Keeps the attack button's icon in step with the player's control mode. On initialize it
 * subscribes to UI mode-change events, and it picks a sprite whenever a PlayerControlsMode change
 * arrives. The subscription is removed when the object is destroyed.
 */
namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerUi.PlayerHUD
{
	using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.UiEvents;
	using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.ButtonsUi;
	using GameLogicScripts.GameDataManagement.CommonGameUi.ConcreteUiEvents;
	using UnityEngine;

	public class UiAttackButtonView : UiButtonController, IUiEventSubscriber
	{
		
		protected override void OnInitialize()
		{
			UiEventsBroadcaster.Instance.Subscribe(UiEventType.UiModeChange, this);
		}
		
		
		/// <summary>
		/// Only UiModeChange events named "PlayerControlsMode" can change the icon; every other
		/// type or name is ignored.
		/// </summary>
		public void ReceiveUiEvent(UiEventBase uiEvent)
		{
			switch (uiEvent.MessageType)
			{
				case UiEventType.UiModeChange:
					switch (uiEvent.MessageName)
					{
						case "PlayerControlsMode":
							var typedEvent = uiEvent as UiModeChangeMessage;
							// The type check guards the cast, so a payload that is not a
							// PlayerControlsMode leaves the icon as it is.
							if (typedEvent.ModeDescription is PlayerControlsMode)
							{
								var controlsMode = (PlayerControlsMode) (typedEvent.ModeDescription);
								UpdateIconView(controlsMode);
							}

							break;
					}

					break;
			}
		}
		

		/// <summary>
		/// MeleeItem shows the hatchet icon; EmptyHands, ConstructionItem and every other mode show
		/// the punch icon.
		/// </summary>
		void UpdateIconView(PlayerControlsMode controlsMode)
		{
			if (controlsMode == PlayerControlsMode.EmptyHands)
			{
				SetIconSprite("action_punch_icon");
			} else if (controlsMode == PlayerControlsMode.MeleeItem)
			{
				SetIconSprite("action_hatchet_icon");
			}else if (controlsMode == PlayerControlsMode.ConstructionItem)
			{
				SetIconSprite("action_punch_icon");
			}else
			{
				SetIconSprite("action_punch_icon");
			}
		}
		
		/// <summary>
		/// Unity's OnDestroy drops the subscription so the broadcaster stops delivering to a
		/// destroyed button.
		/// </summary>
		void OnDestroy()
		{
			UiEventsBroadcaster.Instance.Unsubscribe(UiEventType.UiModeChange, this);
		}
	}
}
