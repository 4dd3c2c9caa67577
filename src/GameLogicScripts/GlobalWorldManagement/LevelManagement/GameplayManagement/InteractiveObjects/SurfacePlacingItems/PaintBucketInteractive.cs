/*
 * Placed paint bucket that adds a GET_AWAY "collect paint" interaction to the base move
 * interaction. StartInteract stores the interaction flags, and Interact, FinishInteract and
 * CancelInteract follow them. GET_AWAY is checked first, so it wins when both flags are set. A
 * finished collection uses up one retry, lowers or hides the paint mesh and publishes an Updated
 * message. The remaining retries go into the save model and come back on restore, along with the
 * item's color.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using DG.Tweening;
using GameLogicScripts.GameDataManagement.EventBusMessages;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;
using Interactive = GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement.InteractionTypes;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.HouseObjects;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.SurfacePlacingItems
{
	public class PaintBucketInteractive : SurfacePlacingItemPlacedController
	{
		[Space]
		[Header("PaintBucket")]
		public float GetPaintInteractTime;
		/// <summary>
		/// Full stock of collections. It is also the divisor that turns retries into the paint
		/// level.
		/// </summary>
		public int MaxRetries = 3;
		public Color Color;
		public MeshRenderer TargetMeshRenderer;
		
		private float _timer;
		private float _toolCoefficient = 1;
		
		/// <summary>
		/// Set by StartInteract; every later interaction call routes on it.
		/// </summary>
		private int _currentInteractionType;
		
		/// <summary>
		/// While the bucket is moving, only cancel is offered; otherwise both move and collect are
		/// offered.
		/// </summary>
		public override int InteractiveType { get { return IsMovingNow ? Interactive.CANCELABLE : Interactive.DEFAULT|Interactive.GET_AWAY; } }
		
		public int CurrentRetries { get; private set;}

		public override void Initialize(ItemBase mainItem, bool isFree, RoomController parentRoomController)
		{
			base.Initialize(mainItem, isFree, parentRoomController);

			// The item's surface color overrides the inspector Color and tints the paint mesh.
			TargetMeshRenderer.material.color = Color = mainItem.SurfaceProperties.Color;
			CurrentRetries = MaxRetries;
		}
		
		public override void RestoreFromSaveModel(SurfacePlacingItemPlacedSaveModel saveModel, RoomController parentRoomController)
		{
			base.RestoreFromSaveModel(saveModel, parentRoomController);

			// The level is recomputed from the restored retries. Initialize does not do this, so a
			// new bucket keeps the mesh's starting position.
			CurrentRetries = saveModel.PaintBucketRetriesLeft;
			TargetMeshRenderer.material.color = Color = MainItem.SurfaceProperties.Color;
			RecalcPaintLevel();
		}
		
		public override SurfacePlacingItemPlacedSaveModel GetSaveModel()
		{
			var saveModel = base.GetSaveModel();
			saveModel.PaintBucketRetriesLeft = CurrentRetries;
			
			return saveModel;
		}
		
		public override string GetHint(int interactionType)
		{
			if ((interactionType & Interactive.GET_AWAY) != 0)
			{
				return "ui-hint_collect_the_paint";
			}
			
			return base.GetHint(interactionType);
		}

		public override void StartInteract(float coefficient = 1f, int interactionType = 0,ItemBase data = null)
		{
			_currentInteractionType = interactionType;
			
			if ((interactionType & Interactive.GET_AWAY) != 0)
			{
				_timer = GetPaintInteractTime;
				// The coefficient scales the countdown. With 2, a 3-second collect takes 1.5
				// seconds.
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
				// Takes one retry and never goes below 0. For example, 3 becomes 2, and 0 stays 0.
				CurrentRetries = Mathf.Clamp(CurrentRetries -= 1, 0, MaxRetries);
				RecalcPaintLevel();
				// Published only for a finished collection.
				EventBus.Instance.Publish(Topic.SurfacePlacingUpdateEvents, new SurfacePlacingUpdateMessage(this, SurfacePlacingeUpdateType.Updated));
			}
			else if ((_currentInteractionType & Interactive.DEFAULT) != 0)
			{
				base.FinishInteract();
			}
		}

		private void RecalcPaintLevel()
		{
			if (CurrentRetries == 0)
			{
				TargetMeshRenderer.gameObject.SetActive(false);
			}
			else
			{
				// Paint height for MaxRetries 3: 3 retries gives 0.46, 2 gives about 0.316, and 1
				// gives about 0.172, tweened over 0.2 seconds. At 0 the mesh is hidden instead.
				TargetMeshRenderer.transform.DOLocalMoveY(Mathf.Lerp(0.46f, 0.028f, 1f- (CurrentRetries/(float)MaxRetries)), 0.2f);
			}
		}
		
		public override void CancelInteract()
		{
			// Cancelling a collection does nothing; a retry is used up only in FinishInteract.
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

				// Progress runs from 0 to 1 and is capped by clamping the timer. For example, a
				// time of 2 with 0.5 elapsed at coefficient 1 gives 0.25.
				return 1f -  _timer / GetPaintInteractTime;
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
