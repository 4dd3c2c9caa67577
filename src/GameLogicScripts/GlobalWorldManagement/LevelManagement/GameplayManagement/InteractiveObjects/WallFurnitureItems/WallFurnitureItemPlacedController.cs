/*
 * Controls one wall-mounted item after placement. A timed hold starts move mode, PlaceAt commits a
 * new pose and room, and Sell removes the item for a refund price. FinishInteract puts the object
 * on the Ignore Raycast layer, tints it green and publishes MoveWallFurniture with itself; PlaceAt
 * or CancelMove later returns it to layer 0 and white. Every change is announced on the event bus,
 * and GetSaveModel captures the pose, room and free flag for saving. Initialize or
 * RestoreFromSaveModel must run first because they set the cached transform.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using GameLogicScripts.GameDataManagement.EventBusMessages;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;
using InteractionType = GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement.InteractionTypes;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.HouseObjects;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.WorldInteractive;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.WallFurnitureItems
{
    public class WallFurnitureItemPlacedController : MonoBehaviour, IBaseWorldInteractiveObject, ISaleObject
    {
        public MeshRenderer[] MaterialRenderer;
        private Transform _cachedTransform;

        private WallFurniturePlacedSaveModel _saveModel;

        /// <summary>
        /// Seconds left in the hold that starts move mode; Interact counts it down.
        /// </summary>
        private float _interactTime;

        private bool _isMovingNow;

        private bool _isFree;


        public ItemBase MainItem { get; private set; }

        public RoomController ParentRoomController { get; private set; }

        private const float MoveInteractTime = 1f;

        private readonly Color _movedTemplateColor = Color.green;
        private readonly Color _defaultColor = Color.white;

        /// <summary>
        /// While moving, the item reports no interaction, so it cannot be picked up again.
        /// </summary>
        public int InteractiveType => _isMovingNow ? (int) InteractionType.None : (int) InteractionType.PickupEmpty;
        public int Price => GetCurrentPrice();

        /// <summary>
        /// Used for a newly placed item; no pose is set here.
        /// </summary>
        public virtual void Initialize(ItemBase mainItem, bool isFree, RoomController parentRoomController)
        {
            MainItem = mainItem;
            ParentRoomController = parentRoomController;
            _cachedTransform = transform;
            _isFree = isFree;
        }

        /// <summary>
        /// Keeps the loaded model so that GetSaveModel updates it in place.
        /// </summary>
        public virtual void RestoreFromSaveModel(WallFurniturePlacedSaveModel saveModel,
            RoomController parentRoomController)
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

        /// <summary>
        /// Creates the model once and sets its item only at that point. The other fields are
        /// refreshed from live state on every call, and no room gives an empty id.
        /// </summary>
        public virtual WallFurniturePlacedSaveModel GetSaveModel()
        {
            if (_saveModel == null)
            {
                _saveModel = new WallFurniturePlacedSaveModel();
                _saveModel.Item = MainItem;
            }

            _saveModel.IsFree = _isFree;
            _saveModel.ParentRoomId = ParentRoomController != null ? ParentRoomController.UniqueId : string.Empty;
            _saveModel.Position = _cachedTransform.position;
            _saveModel.Rotation = _cachedTransform.eulerAngles;

            return _saveModel;
        }

        public string GetHint(int interactionType)
        {
            return ("ui-hint_move_item");
        }

        /// <summary>
        /// The arguments are ignored; every start resets the hold to the full second.
        /// </summary>
        public void StartInteract(float coefficient = 1f, int interactiveType = (int) InteractionType.None,
            ItemBase data = null)
        {
            _interactTime = MoveInteractTime;
        }

        public void FinishInteract()
        {
            _isMovingNow = true;
            NGUITools.SetLayer(gameObject, 2); //ignore raycast
            SetMaterialColor(_movedTemplateColor);
            EventBus.Instance.Publish(Topic.CustomItemControllerEvents,
                new BaseEventBusMessage(Topic.CustomItemControllerEvents, "MoveWallFurniture",
                    this));
        }

        public void CancelInteract()
        {
        }

        /// <summary>
        /// Returns the hold's progress: after 0.25 s it is 0.25. There is no clamp, so the value
        /// passes 1 if the hold goes on past a second.
        /// </summary>
        public float Interact(float deltaTime)
        {
            _interactTime -= deltaTime;

            return 1f - (_interactTime / MoveInteractTime);
        }

        /// <summary>
        /// Does nothing unless the item is moving. The layer goes back to 0 whatever it was before
        /// move mode.
        /// </summary>
        public void CancelMove()
        {
            if (_isMovingNow)
            {
                _isMovingNow = false;
                NGUITools.SetLayer(gameObject, 0);
                SetMaterialColor(_defaultColor);
            }
        }

        /// <summary>
        /// Moved onto a wall of another room, the item leaves its old room for that one, and both
        /// rooms hear of it.
        /// </summary>
        public void PlaceAt(Vector3 position, Vector3 eulerAngles, RoomController parentRoomController)
        {
            // Room events fire only when the room changes, and an empty id stands for no room.
            if (ParentRoomController != parentRoomController)
            {
                string oldRoomId = ParentRoomController != null ? ParentRoomController.UniqueId : string.Empty;
                ParentRoomController = parentRoomController;
                EventBus.Instance.Publish(Topic.HouseEvents, new BaseEventBusMessage(Topic.HouseEvents, "ItemRemoved", oldRoomId));
                EventBus.Instance.Publish(Topic.HouseEvents, new BaseEventBusMessage(Topic.HouseEvents, "ItemPlacedInRoom",
                    parentRoomController != null ? parentRoomController.UniqueId : string.Empty));
            }

            _cachedTransform.position = position;
            _cachedTransform.eulerAngles = eulerAngles;
            EventBus.Instance.Publish(Topic.WallFurnitureUpdateEvents,
                new WallFurnitureUpdateMessage(this, WallFurnitureUpdateType.Moved));
            // Leaves move mode, so the item is raycast-visible and white again.
            CancelMove();
        }

        /// <summary>
        /// Reads the room id before the object is destroyed. Unity destroys it at the end of the
        /// frame, after both messages are published. Always returns true.
        /// </summary>
        public bool Sell()
        {
            string parentRoomId = ParentRoomController != null ? ParentRoomController.UniqueId : string.Empty;
            EventBus.Instance.Publish(Topic.WallFurnitureUpdateEvents,
                new WallFurnitureUpdateMessage(this, WallFurnitureUpdateType.Removed));

            EventBus.Instance.Publish(Topic.HouseEvents,
                new BaseEventBusMessage(Topic.HouseEvents, "ItemRemoved",
                    parentRoomId));

            Destroy(gameObject);
            return true;
        }

        private void SetMaterialColor(Color color)
        {
            // Renderer.material gives each renderer its own material instance, so only this item
            // is tinted.
            for (var i = 0; i < MaterialRenderer.Length; i++)
            {
                MaterialRenderer[i].material.color = color;
            }
        }

        /// <summary>
        /// The refund is 80% of the shop price, rounded: 125 gives 100 and 99 gives 79. Free items
        /// and ItemBaseNull give 0.
        /// </summary>
        private int GetCurrentPrice()
        {
            if (!_isFree && MainItem != ItemBase.ItemBaseNull)
            {
                return Mathf.RoundToInt(MainItem.BaseProperties.ShopPrice.Value * 0.8f);
            }

            return 0;
        }
    }
}
