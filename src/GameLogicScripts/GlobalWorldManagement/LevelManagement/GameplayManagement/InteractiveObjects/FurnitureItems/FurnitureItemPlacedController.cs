/*
 * Controls one piece of furniture placed in a house room: it holds the item, its room and whether
 * it was placed free, and it saves, moves and sells that piece. Initialize or RestoreFromSaveModel
 * must run first, as they alone cache the transform the other methods use. A move starts when the
 * hold interaction finishes: the object switches layer, turns green and announces itself with a
 * MoveFurniture message; PlaceAt or CancelMove ends it and restores the layer and colour. Moves
 * and sales are reported as messages on the event bus.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using GameLogicScripts.GameDataManagement.EventBusMessages;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.HouseObjects;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.WorldInteractive;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.FurnitureItems
{
    /// <summary>
    /// Контроллер для установленных объектов в комнатах дома.
    /// <i>Может не подходить под некоторые потолочные объекты.</i>
    /// </summary>
    public class FurnitureItemPlacedController : MonoBehaviour, IBaseWorldInteractiveObject, ISaleObject
    {
        public MeshRenderer[] MaterialRenderer;

        /// <summary>
        /// Время перемещения предмета.
        /// </summary>
        private const float MoveInteractTime = 1f;

        /// <summary>
        /// Цвет предмета когда он выбран для перемещения.
        /// </summary>
        private readonly Color _movedTemplateColor = Color.green;

        /// <summary>
        /// Цвет предмета когда он установлен.
        /// </summary>
        private readonly Color _defaultColor = Color.white;

        private Transform _cachedTransform;
        private FurnitureItemPlacedSaveModel _saveModel;
        private float _interactTime;
        private bool _isMovingNow;
        private bool _isFree;

        /// <summary>
        /// 1 while the piece is being moved, 2 otherwise.
        /// </summary>
        public int InteractiveType =>
            _isMovingNow ? 1 : 2;

        public int Price => GetCurrentPrice();

        /// <summary>
        /// Основной предмет.
        /// </summary>
        public ItemBase MainItem { get; private set; }

        /// <summary>
        /// Родительская комната.
        /// </summary>
        public RoomController ParentRoomController { get; private set; }

        public void Initialize(ItemBase mainItem, bool isFree, RoomController parentRoomController)
        {
            MainItem = mainItem;
            ParentRoomController = parentRoomController;
            _cachedTransform = transform;
            _isFree = isFree;
        }

        public void RestoreFromSaveModel(FurnitureItemPlacedSaveModel saveModel, RoomController parentRoomController)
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

        public FurnitureItemPlacedSaveModel GetSaveModel()
        {
            // The first call on a piece that was not restored creates a model holding only the
            // item; every call then refreshes the free flag, room id, position and rotation from
            // the live object.
            if (_saveModel == null)
            {
                _saveModel = new FurnitureItemPlacedSaveModel(null);
                _saveModel.Item = MainItem;
            }

            _saveModel.IsFree = _isFree;
            _saveModel.ParentRoomId = ParentRoomController == null ? string.Empty : ParentRoomController.UniqueId;
            _saveModel.Position = _cachedTransform.position;
            _saveModel.Rotation = _cachedTransform.eulerAngles;

            return _saveModel;
        }

        #region IBaseWorldInteractiveObject

        public string GetHint(int interactionType)
        {
            return "ui-hint_move_item";
        }

        public void StartInteract(float coefficient = 1f, int interactiveType = 0, ItemBase data = null)
        {
            // Each start resets the countdown to the full MoveInteractTime, so an interrupted hold
            // begins again from zero progress.
            _interactTime = MoveInteractTime;
        }

        public void FinishInteract()
        {
            _isMovingNow = true;
            // Layer 2 is Unity's built-in Ignore Raycast layer, so raycasts with the default layer
            // mask pass through the piece while it is carried.
            NGUITools.SetLayer(gameObject, 2);
            SetMaterialColor(_movedTemplateColor);
            EventBus.Instance.Publish(Topic.CustomItemControllerEvents,
                new BaseEventBusMessage(Topic.CustomItemControllerEvents, "MoveFurniture", this));
        }

        public void CancelInteract()
        {
        }

        public float Interact(float deltaTime)
        {
            _interactTime -= deltaTime;
            // Returns progress from 0 to 1 over MoveInteractTime: after 0.25 s of summed delta it
            // returns 0.25, and it keeps rising past 1 if called after the time has run out.
            return 1 - _interactTime / MoveInteractTime;
        }

        #endregion

        /// <summary>
        /// Отменяет перемещение предмета. Предмет останется в позиции где был взят.
        /// </summary>
        public void CancelMove()
        {
            // Does nothing when no move is in progress, so calling it twice has no further effect.
            if (_isMovingNow)
            {
                _isMovingNow = false;
                // Layer 0 is Unity's Default layer; the piece goes there whatever layer it had
                // before the move.
                NGUITools.SetLayer(gameObject, 0);
                SetMaterialColor(_defaultColor);
            }
        }

        /// <summary>
        /// Размещает предмет с учетом всех позиций из параметров и вызывает событие для менеджера
        /// мебели предметов что размещен новый или перемещен предмет.
        /// </summary>
        /// <param name="position"></param>
        /// <param name="eulerAngles"></param>
        public void PlaceAt(Vector3 position, Vector3 eulerAngles)
        {
            _cachedTransform.position = position;
            _cachedTransform.eulerAngles = eulerAngles;
            // The Moved message is published before CancelMove resets the layer and colour.
            EventBus.Instance.Publish(Topic.FurnitureUpdateEvents,
                new FurnitureUpdateMessage(this, FurnitureUpdateType.Moved));
            CancelMove();
        }

        #region ISaleObject

        /// <summary>
        /// Вызывает событие для менеджера мебели предметов
        /// и уничтожает объект.
        /// </summary>
        /// <returns></returns>
        public bool Sell()
        {
            // The room id is read before Destroy; a piece with no room reports an empty id.
            string parentRoomId = ParentRoomController ? ParentRoomController.UniqueId : string.Empty;
            EventBus.Instance.Publish(Topic.FurnitureUpdateEvents,
                new FurnitureUpdateMessage(this, FurnitureUpdateType.Removed));
            EventBus.Instance.Publish(Topic.HouseEvents,
                new BaseEventBusMessage(Topic.HouseEvents, "ItemRemoved", parentRoomId));
            Destroy(gameObject);
            // Always reports success.
            return true;
        }

        #endregion

        private void SetMaterialColor(Color color)
        {
            for (int i = 0; i < MaterialRenderer.Length; i++)
            {
                // Renderer.material gives each renderer its own material instance, so the colour
                // change affects only this piece.
                MaterialRenderer[i].material.color = color;
            }
        }

        private int GetCurrentPrice()
        {
            if (!_isFree && MainItem != ItemBase.ItemBaseNull)
            {
                // Resale pays 80% of the shop price rounded to the nearest integer: a price of 13
                // gives 10.4, returned as 10; free pieces and the null item sell for 0.
                return Mathf.RoundToInt(MainItem.BaseProperties.ShopPrice.Value * 0.8f);
            }

            return 0;
        }
    }
}
