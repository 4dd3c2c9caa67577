/*
 * Runs one placed ceiling item: it restores and saves its item, free flag, position and rotation,
 * sells it, and handles the move interaction. StartInteract starts a one-second timer and Interact
 * reports progress. FinishInteract enters moving mode and publishes MoveCeilingItem, while PlaceAt
 * or CancelMove leaves it. Initialize or RestoreFromSaveModel must run first, since both cache the
 * transform that the other methods use.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using GameLogicScripts.GameDataManagement.EventBusMessages;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.HouseObjects;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.WorldInteractive;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.CeilingItems {
    public class CeilingItemPlacedController : MonoBehaviour, IBaseWorldInteractiveObject, ISaleObject {
	    /// <summary>
	    /// 1 while moving, 2 otherwise.
	    /// </summary>
	    public int InteractiveType {
	        get { return IsMovingNow ? 1 : 2; }
	    }

	    public int Price {
	      get { return GetCurrentPrice();}
	    }

	    public ItemBase MainItem { get; private set; }
        public RoomController ParentRoomController { get; private set; }

        public MeshRenderer[] MaterialRenderer;
        
        protected bool IsMovingNow;
        
        /// <summary>
        /// Seconds a move interaction must be held.
        /// </summary>
        private const float MoveInteractTime = 1f;

        private Transform _cachedTransform;
        private CeilingItemPlacedSaveModel _saveModel;
        private float _interactTime;
        /// <summary>
        /// Free items save as free and sell for 0.
        /// </summary>
        private bool _isFree;

        private readonly Color _movedTemplateColor = Color.green;
        private readonly Color _defaultColor = Color.white;

        public virtual void Initialize(ItemBase mainItem, bool isFree, RoomController parentRoomController) {
	        MainItem = mainItem;
	        ParentRoomController = parentRoomController;

	        _cachedTransform = transform;
	        _isFree = isFree;
        }

        /// <summary>
        /// Reuses the loaded model so later saves update the same object, and applies its position
        /// and rotation.
        /// </summary>
        public virtual void RestoreFromSaveModel(CeilingItemPlacedSaveModel saveModel, RoomController parentRoomController) {
            _saveModel = saveModel;
            
	        MainItem = _saveModel.Item;
	        ParentRoomController = parentRoomController;

	        _cachedTransform = transform;
            _isFree = _saveModel.IsFree;

            _cachedTransform.position = _saveModel.Position;
            _cachedTransform.eulerAngles = _saveModel.Rotation;
        }

        /// <summary>
        /// Return cached transform instance.
        /// </summary>
        public Transform GetCachedTransform() {
            return _cachedTransform;
        }

        /// <summary>
        /// Prepare save model for saving.
        /// </summary>
        public virtual CeilingItemPlacedSaveModel GetSaveModel() {
            // Created only when nothing was restored; the item is set here once.
            if (_saveModel == null) {
                _saveModel = new CeilingItemPlacedSaveModel();
                _saveModel.Item = MainItem;
            }

            _saveModel.IsFree = _isFree;
            // Empty string when there is no parent room.
            _saveModel.ParentRoomId = ParentRoomController != null ? ParentRoomController.UniqueId : string.Empty;
            _saveModel.Position = _cachedTransform.position;
            _saveModel.Rotation = _cachedTransform.eulerAngles;

            return _saveModel;
        }

        #region IBaseWorldInteractiveObject

        public string GetHint(int interactionType) {
	        return "ui-hint_move_item";
	    }

        /// <summary>
        /// Only resets the timer; the arguments are ignored.
        /// </summary>
        public void StartInteract(float coefficient = 1f, int interactiveType = 0, ItemBase data = null) {
	        _interactTime = MoveInteractTime;
	    }

        public void FinishInteract() {
	        IsMovingNow = true;
            // NGUITools.SetLayer changes the whole hierarchy; layer 2 is Ignore Raycast, so
            // default raycasts skip the item while it moves.
            NGUITools.SetLayer(gameObject, 2);
            SetMaterialColor(_movedTemplateColor);

            EventBus.Instance.Publish(Topic.CustomItemControllerEvents, new BaseEventBusMessage(Topic.CustomItemControllerEvents, "MoveCeilingItem", this));
	    }

        public void CancelInteract() {
	    }

        /// <summary>
        /// After 0.25 seconds it returns 0.25; the result is not clamped and passes 1 after a full
        /// second.
        /// </summary>
        public float Interact(float deltaTime) {
	        _interactTime -= deltaTime;

	        return 1f - _interactTime / MoveInteractTime;
	    }

        public void CancelMove() {
            if (IsMovingNow) {
                IsMovingNow = false;
                // Back to layer 0, Default; the IsMovingNow guard makes repeat calls do nothing.
                NGUITools.SetLayer(gameObject, 0);
                SetMaterialColor(_defaultColor);
            }
        }

        public void PlaceAt(Vector3 position, Vector3 eulerAngles) {
            _cachedTransform.position = position;
            _cachedTransform.eulerAngles = eulerAngles;
	        
            // Moved is published before moving mode ends.
            EventBus.Instance.Publish(Topic.CeilingItemUpdateEvents, new CeilingItemUpdateMessage(this, CeilingItemUpdateType.Moved));
            CancelMove();
        }
        #endregion
        #region ISaleObject

        public bool Sell() {
	        // Room id is read before the object is destroyed; it is empty when there is no parent
	        // room.
	        string id = ParentRoomController != null ? ParentRoomController.UniqueId : string.Empty;
            EventBus.Instance.Publish(Topic.CeilingItemUpdateEvents, new CeilingItemUpdateMessage(this, CeilingItemUpdateType.Removed));
            EventBus.Instance.Publish(Topic.HouseEvents, new BaseEventBusMessage(Topic.HouseEvents, "ItemRemoved", id));

	        // Unity finishes the destroy at the end of the frame; the method always reports
	        // success.
	        Destroy(gameObject);
	        return true;
	    }

        #endregion

        private void SetMaterialColor(Color color) {
            for (int i = 0; i < MaterialRenderer.Length; i++) {
                // .material gives each renderer its own material instance, so the tint leaves
                // shared materials alone.
                MaterialRenderer[i].material.color = color;
            }
        }

        private int GetCurrentPrice() {
	        // Resale is 80% of the shop price, rounded, so 125 gives 100; free items and the null
	        // item give 0.
	        if (!_isFree && MainItem != ItemBase.ItemBaseNull) {
                return Mathf.RoundToInt(MainItem.BaseProperties.ShopPrice.Value * 0.8f);
            }
	        return 0;
        }
	}
}
