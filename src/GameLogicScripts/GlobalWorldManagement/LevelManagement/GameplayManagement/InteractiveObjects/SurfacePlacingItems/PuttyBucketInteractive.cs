/*
 * Placed putty bucket that adds a timed GET_AWAY "collect putty" interaction to the base move
 * interaction. StartInteract stores the flags, checking GET_AWAY first, and the other interaction
 * calls route on them. Finishing a collection only publishes an Updated message; the bucket keeps
 * no count of uses.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using GameLogicScripts.GameDataManagement.EventBusMessages;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;
using Interactive = GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement.InteractionTypes;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.HouseObjects;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.SurfacePlacingItems
{
	public class PuttyBucketInteractive : SurfacePlacingItemPlacedController
	{
		[Space]
		[Header("PuttyBucket")]
		public float InteractTime = 2f;
		
		private float _timer;
		private float _toolCoefficient = 1f;
		
		/// <summary>
		/// Set by StartInteract; Interact, FinishInteract and CancelInteract follow it.
		/// </summary>
		private int _currentInteractionType;
		
		public override int InteractiveType { get { return IsMovingNow ? Interactive.CANCELABLE : Interactive.DEFAULT|Interactive.GET_AWAY; } }
		
		public override string GetHint(int interactionType)
		{
			if ((interactionType & Interactive.GET_AWAY) != 0)
			{
				return "ui-hint_collect_the_putty";
			}
			
			return base.GetHint(interactionType);
		}

		public override void StartInteract(float coefficient = 1f, int interactionType = 0,ItemBase data = null)
		{
			_currentInteractionType = interactionType;
			
			if ((interactionType & Interactive.GET_AWAY) != 0)
			{
				_timer = InteractTime;
				// A larger coefficient shortens the collection in proportion.
				_toolCoefficient = coefficient;
			}
			else if ((interactionType & Interactive.DEFAULT) != 0)
			{
				base.StartInteract(coefficient, interactionType, data);
			}
		}
		
		public override void FinishInteract()
		{
			if ((_currentInteractionType & Interactive.GET_AWAY) != 0)
			{
				// The bucket changes no state of its own here; only listeners on the topic react.
				EventBus.Instance.Publish(Topic.SurfacePlacingUpdateEvents, new SurfacePlacingUpdateMessage(this, SurfacePlacingeUpdateType.Updated));
			}
			else if ((_currentInteractionType & Interactive.DEFAULT) != 0)
			{
				base.FinishInteract();
			}
		}
		
		public override void CancelInteract()
		{
			// Cancelling a collection does nothing.
			if ((_currentInteractionType & Interactive.GET_AWAY) != 0)
			{
			}
			else if ((_currentInteractionType & Interactive.DEFAULT) != 0)
			{
				base.CancelInteract();
			}
		}
		
		public override float Interact(float deltaTime)
		{
			if ((_currentInteractionType & Interactive.GET_AWAY) != 0)
			{
				_timer -= deltaTime * _toolCoefficient;
				if (_timer <= 0)
				{
					_timer = 0f;
				}

				// For example, with InteractTime 2, coefficient 1.5 and deltaTime 0.5, the timer
				// drops to 1.25 and progress is 0.375. The timer is clamped at 0, so progress
				// stops at 1.
				return 1f -  _timer / InteractTime;
			}
			
			if ((_currentInteractionType & Interactive.DEFAULT) != 0)
			{
				return base.Interact(deltaTime);
			}

			// Returns 0 when neither flag is set.
			return 0;
		}
	}
}
