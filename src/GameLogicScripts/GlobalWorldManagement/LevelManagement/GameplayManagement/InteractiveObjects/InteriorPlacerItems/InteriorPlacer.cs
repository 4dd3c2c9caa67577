/*
 * A fixed slot of one PlacerType that can hold a single item, which is placed as a child at the
 * slot's own origin. Its collider is a trigger that is enabled only while placer mode is selected
 * for this type and the slot is empty, driven by messages on the interior placer topic. Call
 * Initialize for a new slot or RestoreFromSaveModel for a saved one; either of them subscribes to
 * that topic, and ManualDestory unsubscribes. The slot's content and work flag are written to an
 * InteriorPlacerSaveModel keyed by its unique id.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.HouseObjects;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.InteriorPlacerItems
{
    [RequireComponent(typeof(UniqueIdComponent))]
    public class InteriorPlacer : MonoBehaviour, ISubscriber
    {
        public  string                           PlacerType;
        /// <summary>
        /// Null while the slot is empty; cleared when its item reports removed_object.
        /// </summary>
        private  InteriorPlacerItemPlacedController _placedController;
        /// <summary>
        /// Passed to the placed item as its free flag, which decides whether selling it pays
        /// anything.
        /// </summary>
        private bool                             _placedItemForWork;
        private Collider _cachedCollider;
        private InteriorPlacerSaveModel _saveModel;

        public Transform          CachedTransform { get; private set; }
        public UniqueIdComponent  UniqueIdComponent { get; private set; }
        public RoomController     ParentRoom { get; private set; }

        private void Awake()
        {
            CachedTransform = transform;
            UniqueIdComponent = GetComponent<UniqueIdComponent>();
            _cachedCollider = GetComponent<Collider>();
        }

        public void Initialize()
        {
            _placedController = null;
            _placedItemForWork = false;
            InitializeMainData();
        }

        public void RestoreFromSaveModel(InteriorPlacerSaveModel saveModel)
        {
            _saveModel = saveModel;
            // Restoring puts the saved item back with notifyManager false, so no placed or room
            // message is published.
            PlaceItemHere(ItemBasePool.Instance.GetItem(_saveModel.PlacedItemName), _saveModel.PlacedItemForWork, false);
            InitializeMainData();
        }

        private void InitializeMainData()
        {
            // A trigger does not block movement; the collider stays disabled until placer mode
            // selects this type.
            _cachedCollider.isTrigger = true;
            SubscribeToTopics();
            DisablePlacer();
        }

        public InteriorPlacerSaveModel GetSaveModel()
        {
            // Created once with the slot's unique id; later calls only refresh the item name and
            // flag.
            if (_saveModel == null)
            {
                _saveModel = new InteriorPlacerSaveModel();
                _saveModel.PlacerUniqueId = UniqueIdComponent.UniqueId;
            }
            
            // An empty slot is saved under the name ItemBaseNull, otherwise under the item's first
            // name.
            _saveModel.PlacedItemName = _placedController == null ? "ItemBaseNull" : _placedController.GetMainItem().Names[0];
            _saveModel.PlacedItemForWork = _placedItemForWork;

            return _saveModel;
        }
        
        public void ManualDestory()
        {
            UnsubscribeFromTopics();
        }
        
        public bool IsPlacerForItem(ItemBase item)
        {
            // Matches only a real item whose placer properties are initialized and whose type
            // equals this slot's.
            return item != ItemBase.ItemBaseNull && item.PlacerProperties.Initialized && item.PlacerProperties.PlacerType == PlacerType;
        }

        public void PlaceItemHere(ItemBase item, bool isItemPlacedForWork, bool notifyManager)
        {
            // A null item leaves the slot and its collider untouched.
            if (item == ItemBase.ItemBaseNull)
            {
                return;
            }

            // Parented to the slot without keeping its world position, then zeroed so it sits
            // exactly on the slot.
            GameObject go = AssetResourcesManager.InstantiateFromReference(item.PrefabsProperties.Prefab, gameObject, false);
            go.transform.localPosition = Vector3.zero;
            go.transform.localEulerAngles = Vector3.zero;
            
            _placedItemForWork = isItemPlacedForWork;

            _placedController = go.GetComponent<InteriorPlacerItemPlacedController>();
            _placedController.Initialize(this, item, _placedItemForWork);

            // Only fresh placements announce themselves; restores pass false.
            if (notifyManager)
            {
                EventBus.Instance.Publish(Topic.InteriorPlacerUpdateEvents, new BaseEventBusMessage(Topic.InteriorPlacerUpdateEvents, "placed_object", item));

                if (ParentRoom != null)
                {
                    EventBus.Instance.Publish(Topic.HouseEvents, new BaseEventBusMessage(Topic.HouseEvents, "ItemPlacedInRoom", ParentRoom.UniqueId));
                }
            }
            // The slot is now taken, so it stops accepting placements.
            DisablePlacer();
        }

        public bool IsFree()
        {
            return _placedController == null;
        }

        public void SetParentRoom(RoomController parentRoomController)
        {
            ParentRoom = parentRoomController;
        }

        public ItemBase GetPlacedItem()
        {
            return _placedController != null ? _placedController.GetMainItem() : ItemBase.ItemBaseNull;
        }

        #region EventBus

        public void ReceiveMessage(BaseEventBusMessage baseMessage)
        {
            if (baseMessage.MessageType == Topic.InteriorPlacerUpdateEvents)
            {
                if (baseMessage.MessageName == "selected_placer_mode")
                {
                    var placerType = (string) baseMessage.CustomData;
                    // Turns on only for a matching type and an empty slot, e.g. a taken slot of
                    // the selected type stays off.
                    if (placerType == PlacerType && IsFree())
                    {
                        EnablePlacer();
                    }
                }
                else if (baseMessage.MessageName == "deselected_placer_mode")
                {
                    // Every slot turns off, whatever its type.
                    DisablePlacer();
                }
                else if (baseMessage.MessageName == "removed_object")
                {
                    var controller = (InteriorPlacerItemPlacedController) baseMessage.CustomData;
                    // Only the slot holding the removed item clears it; its collider stays off
                    // until placer mode is selected again.
                    if (_placedController != null && _placedController == controller)
                    {
                        _placedController = null;
                    }
                }
            }
        }

        private void SubscribeToTopics()
        {
            EventBus.Instance.Subscribe(Topic.InteriorPlacerUpdateEvents, this);
        }
        
        private void UnsubscribeFromTopics()
        {
            EventBus.Instance.Unsubscribe(Topic.InteriorPlacerUpdateEvents, this);
        }
        #endregion

        private void EnablePlacer()
        {
            _cachedCollider.enabled = true;
        }
        
        private void DisablePlacer()
        {
            _cachedCollider.enabled = false;
        }
    }
}
