/*
 * Base behaviour for an item placed on a surface. It holds the item, its room and whether it was
 * free, and saves or restores its position and rotation. Its interaction is a one-second hold.
 * Finishing the hold puts the object into moving mode on the ignore-raycast layer, tints it green
 * and publishes a move request on the custom item controller topic. PlaceAt then moves it,
 * announces the move and leaves moving mode; CancelMove only leaves moving mode. Sell announces
 * the removal on two topics, destroys the object and always returns true. The price is 80% of the
 * shop price unless the item was free.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using GameLogicScripts.GameDataManagement.EventBusMessages;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;
using Interactive = GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement.InteractionTypes;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.HouseObjects;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.SurfacePlacingItems
{
	public class SurfacePlacingItemPlacedController : MonoBehaviour, WorldInteractive.IBaseWorldInteractiveObject, ISaleObject
	{
		private const float MoveInteractTime = 1f;

		[Space]
		[Header("SurfacePlacingItem")]
		public MeshRenderer[] MaterialRenderer;
		
		/// <summary>
		/// Protected so subclasses can offer cancel instead of their own interactions while moving.
		/// </summary>
		protected bool IsMovingNow;
	
		/// <summary>
		/// Assigned in Initialize or RestoreFromSaveModel; GetSaveModel and PlaceAt need one of
		/// them to have run.
		/// </summary>
		private Transform _cachedTransform;
		
		/// <summary>
		/// Comes from RestoreFromSaveModel or from the first GetSaveModel call, and is reused by
		/// later saves.
		/// </summary>
		private SurfacePlacingItemPlacedSaveModel _saveModel;
		
		private readonly Color _movedTemplateColor = Color.green;
		private readonly Color _defaultColor = Color.white;
		
		private float _interactTime;

		private bool _isFree;
		
		public virtual int InteractiveType { get { return IsMovingNow ? Interactive.CANCELABLE : Interactive.DEFAULT; } }
		
		public int Price { get => GetCurrentPrice(); }

		public virtual void Initialize(ItemBase mainItem, bool isFree, RoomController parentRoomController)
		{
			MainItem = mainItem;
			ParentRoomController = parentRoomController;
			
			_cachedTransform = transform;
			_isFree = isFree;
		}

		public virtual void RestoreFromSaveModel(SurfacePlacingItemPlacedSaveModel saveModel, RoomController parentRoomController)
		{
			_saveModel = saveModel;
			
			MainItem = _saveModel.Item;
			ParentRoomController = parentRoomController;
			
			_cachedTransform = transform;
			
			_isFree = _saveModel.IsFree;
			_cachedTransform.position = _saveModel.Position;
			_cachedTransform.eulerAngles = _saveModel.Rotation;
		}

		public Transform GetCachedTransform()
		{
			return _cachedTransform;
		}

		public RoomController ParentRoomController { get; private set; }
		
		public virtual SurfacePlacingItemPlacedSaveModel GetSaveModel()
		{
			if (_saveModel == null)
			{
				_saveModel = new SurfacePlacingItemPlacedSaveModel();
				// The item is written only when the model is created. Later saves keep that item.
				_saveModel.Item = MainItem;
			}
			
			_saveModel.IsFree = _isFree;
			// With no room, the saved room id is an empty string.
			_saveModel.ParentRoomId = ParentRoomController == null ? string.Empty : ParentRoomController.UniqueId;
			_saveModel.Position = _cachedTransform.position;
			_saveModel.Rotation = _cachedTransform.eulerAngles;
			
			return _saveModel;
		}

		public virtual string GetHint(int interactionType)
		{
			return "ui-hint_move_item";
		}
		
		public ItemBase MainItem { get; private set; }
		
		public virtual void StartInteract(float coefficient = 1f, int interactiveType = 0,ItemBase data = null)
		{
			// Resets the one-second hold; the coefficient, type and data are ignored.
			_interactTime = MoveInteractTime;
		}

		public virtual void FinishInteract()
		{
			IsMovingNow = true;
			// NGUITools.SetLayer changes the layer of the whole hierarchy, so default raycasts
			// pass through the object while it moves.
			NGUITools.SetLayer(gameObject, Layer.IGNORE_RAYCAST);
			SetMaterialColor(_movedTemplateColor);
			
			EventBus.Instance.Publish(Topic.CustomItemControllerEvents, new BaseEventBusMessage(Topic.CustomItemControllerEvents,"MoveSurfacePlacingItem", this));
		}
		
		public virtual void CancelInteract()
		{
		}
		
		public virtual float Interact(float deltaTime)
		{
			_interactTime -= deltaTime;
			
			// For example, 0.25 seconds after start this returns 0.25. It is not clamped, so it
			// rises past 1 if called after the hold has ended.
			return 1f - (_interactTime / MoveInteractTime);
		}

		public void CancelMove()
		{
			// Does nothing unless the object is in moving mode.
			if (IsMovingNow)
			{
				IsMovingNow = false;
				NGUITools.SetLayer(gameObject, Layer.DEFAULT);
				SetMaterialColor(_defaultColor);
			}
		}

		public void PlaceAt(Vector3 position, Vector3 eulerAngles)
		{
			_cachedTransform.position = position;
			_cachedTransform.eulerAngles = eulerAngles;
			EventBus.Instance.Publish(Topic.SurfacePlacingUpdateEvents, new SurfacePlacingUpdateMessage(this, SurfacePlacingeUpdateType.Moved));
			
			// The Moved message goes out before the object leaves moving mode.
			CancelMove();
		}

		public bool Sell()
		{
			// The room id is captured before the object is destroyed, for the HouseEvents message.
			string parentRoomId = ParentRoomController == null ? string.Empty : ParentRoomController.UniqueId;
			
			EventBus.Instance.Publish(Topic.SurfacePlacingUpdateEvents, new SurfacePlacingUpdateMessage(this, SurfacePlacingeUpdateType.Removed));
			EventBus.Instance.Publish(Topic.HouseEvents, new BaseEventBusMessage(Topic.HouseEvents, "ItemRemoved", parentRoomId));
			// Unity destroys the object at the end of the frame, after both messages have been
			// published.
			Destroy(gameObject);
			
			return true;
		}

		private void SetMaterialColor(Color color)
		{
			for (int i = 0; i < MaterialRenderer.Length; i++)
			{
				// Renderer.material gives each renderer its own material instance, so recoloring
				// does not change the shared material.
				MaterialRenderer[i].material.color = color;
			}
		}

		private int GetCurrentPrice()
		{
			if (!_isFree && MainItem != ItemBase.ItemBaseNull)
			{
				// For example, a price of 100 gives 80, and 99 gives 79.2, which rounds to 79.
				return Mathf.RoundToInt(MainItem.BaseProperties.ShopPrice.Value * 0.8f);
			}

			return 0;
		}
	}
}
