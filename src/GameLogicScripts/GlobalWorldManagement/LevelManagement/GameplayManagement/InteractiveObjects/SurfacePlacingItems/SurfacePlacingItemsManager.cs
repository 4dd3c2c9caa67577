/*
 * Keeps the list of surface items placed in the current location. The list is built from save data
 * on load and kept current by Placed and Removed messages on the event bus. The manager serialises
 * the list for the scene saver, which finds it by component name and location name, and sums the
 * items' cost and comfort for callers. Initialize must run first because it creates the comfort
 * evaluator, subscribes to messages and registers for saving. ManualDestroy unsubscribes before
 * destroying the object.
 */
using System.Collections.Generic;
using CoreScripts.DataManagement.GameUtilitiesManagement.Evaluators;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers;
using CoreScripts.DataManagement.SaveLoadManagement;
using CoreScripts.DataManagement.SaveLoadManagement.SaveSystem;
using GameLogicScripts.GameDataManagement.EventBusMessages;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;
using GameLogicScripts.GlobalWorldManagement;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.HouseObjects;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.SurfacePlacingItems
{
    public class SurfacePlacingItemsManager : MonoBehaviour, ISavingGameLocationComponent, ISubscriber
    {
        /// <summary>
        /// Live placed items; AddFurnitureItem refuses duplicates.
        /// </summary>
        private readonly List<SurfacePlacingItemPlacedController> _placedItems =
            new List<SurfacePlacingItemPlacedController>();

        /// <summary>
        /// Set by any surface-placing update message; nothing in this class clears it.
        /// </summary>
        private bool _isDirty;
        private SurfacePlacingItemsManagerSaveModel _saveModel;
        private IEvaluator _evaluator;
        
        public void Initialize()
        {
            _evaluator = new SigmoidEvaluator(new Vector2(0f,1f), new Vector2(1f,0.5f),-0.539f);
            SubscribeToTopics();
            SaveLoadManager.Instance.SceneComponentSaver.AddComponentToSaveList(this);
        }

        public void ManualDestroy()
        {
            UnsubscribeFromTopics();
            Destroy(gameObject);
        }

        /// <summary>
        /// An empty or missing save string restores nothing. Each saved entry spawns its item's
        /// prefab and restores it with the room found by id, or with null when no id was saved. The
        /// entry is then added straight to the list. No event is published, so loading does not
        /// mark the save dirty.
        /// </summary>
        public void RestoreFromSaveData()
        {
            var saveData = SaveLoadManager.Instance.SceneComponentSaver.GetGameLocationComponent(this);
            if (!string.IsNullOrEmpty(saveData))
            {
                _saveModel = new SurfacePlacingItemsManagerSaveModel(new JSONObject(saveData));

                HouseManager houseManager = LevelManager.Instance.GameplayManager.HouseManager;
                for (int i = 0, count = _saveModel.SaveModels.size; i < count; i++)
                {
                    SurfacePlacingItemPlacedSaveModel saveModel = _saveModel.SaveModels[i];
                    SurfacePlacingItemPlacedController controller = PlaceItem(saveModel.Item);
                    controller.RestoreFromSaveModel(saveModel, !string.IsNullOrEmpty(saveModel.ParentRoomId)
                        ? houseManager.GetRoom(saveModel.ParentRoomId)
                        : null);
                    AddFurnitureItem(controller);
                }
            }
        }

        /// <summary>
        /// Adds to the passed values instead of resetting them, so callers start from their own
        /// totals. Cost is the shop price of every placed item. Comfort groups items by ItemBase so
        /// each copy's position within its type can be weighted.
        /// </summary>
        public void GetItemsComfortCoefficientAndTotalCost(ref float comfortCoefficient, ref int totalCost)
        {
            Dictionary<ItemBase, int> itemBaseCounts = new Dictionary<ItemBase, int>();

            foreach (SurfacePlacingItemPlacedController placedItem in _placedItems)
            {
                totalCost += placedItem.MainItem.BaseProperties.ShopPrice.Value;
                if (itemBaseCounts.ContainsKey(placedItem.MainItem))
                {
                    itemBaseCounts[placedItem.MainItem]++;
                }
                else
                {
                    itemBaseCounts[placedItem.MainItem] = 1;
                }
            }

            foreach (KeyValuePair<ItemBase, int> itemBaseCount in itemBaseCounts)
            {
                // Each copy's number among its type is limited to 1..10 and mapped to 0..1, e.g.
                // the 1st copy reads 0 and the 10th 1; the result scales that copy's comfort.
                for (int copy = 1; copy <= itemBaseCount.Value; copy++)
                {
                    // Beyond ten copies the clamp keeps reading 1, so the 12th copy weighs the
                    // same as the 10th.
                    comfortCoefficient += _evaluator.Evaluate((Mathf.Clamp(copy, 1, 10) - 1) / 9f)
                                          *itemBaseCount.Key.BaseProperties.ComfortCoefficient;
                }
            }
        }

        /// <summary>
        /// Items with no parent room are never counted.
        /// </summary>
        public int GetPlacedItemCountInRoom(ItemBase itemToFind, string roomId)
        {
            int placedItemCount = 0;
            foreach (SurfacePlacingItemPlacedController item in _placedItems)
            {
                if (item.ParentRoomController != null && item.ParentRoomController.UniqueId == roomId &&
                    item.MainItem.Equals(itemToFind))
                {
                    placedItemCount++;
                }
            }

            return placedItemCount;
        }

        /// <summary>
        /// Reuses the model loaded at restore, or made on the first save, and clears and refills it
        /// from the live list on every call. The saved order therefore follows the list order.
        /// </summary>
        private SurfacePlacingItemsManagerSaveModel GetSaveModel()
        {
            if (_saveModel == null)
                _saveModel = new SurfacePlacingItemsManagerSaveModel();

            _saveModel.SaveModels.Clear();

            for (int i = 0, count = _placedItems.Count; i < count; i++)
            {
                _saveModel.SaveModels.Add(_placedItems[i].GetSaveModel());
            }

            return _saveModel;
        }

        /// <summary>
        /// Data is filed under whichever location is current when the saver asks.
        /// </summary>
        public string GetGameLocationName()
        {
            return GlobalWorldController.Instance.GetCurrentPlayerLocation().Name;
        }

        public string GetComponentName()
        {
            return "surface_placing_items_manager";
        }

        public string GetSaveData()
        {
            return GetSaveModel().GetSerializedJson().ToString();
        }

        public bool IsDirty()
        {
            return _isDirty;
        }

        public void SetDirty(bool isDirty)
        {
            _isDirty = isDirty;
        }

        /// <summary>
        /// Every message on this topic is cast to SurfacePlacingUpdateMessage. Update types other
        /// than Placed and Removed change no list entry but still mark the save dirty.
        /// </summary>
        public void ReceiveMessage(BaseEventBusMessage baseMessage)
        {
            if (baseMessage.MessageType == Topic.SurfacePlacingUpdateEvents)
            {
                SurfacePlacingUpdateMessage msg = (SurfacePlacingUpdateMessage) baseMessage;
                if (msg.UpdateType == SurfacePlacingeUpdateType.Placed)
                {
                    AddFurnitureItem(msg.SurfacePlacingItemPlacedController);
                }
                else if (msg.UpdateType == SurfacePlacingeUpdateType.Removed)
                {
                    RemoveFurnitureItem(msg.SurfacePlacingItemPlacedController);
                }
                
                SetDirty(true);
            }
        }

        private void SubscribeToTopics()
        {
            EventBus.Instance.Subscribe(Topic.SurfacePlacingUpdateEvents, this);
        }

        private void UnsubscribeFromTopics()
        {
            EventBus.Instance.Unsubscribe(Topic.SurfacePlacingUpdateEvents, this);
        }

        /// <summary>
        /// Ignores a controller already listed, such as one restored from save that later arrives
        /// again in a Placed message.
        /// </summary>
        private void AddFurnitureItem(SurfacePlacingItemPlacedController furnitureItem)
        {
            if (!_placedItems.Contains(furnitureItem))
            {
                _placedItems.Add(furnitureItem);
            }
        }

        /// <summary>
        /// Removing a controller that is not listed does nothing.
        /// </summary>
        private void RemoveFurnitureItem(SurfacePlacingItemPlacedController furnitureItem)
        {
            if (_placedItems.Contains(furnitureItem))
            {
                _placedItems.Remove(furnitureItem);
            }
        }

        /// <summary>
        /// Only instantiates the prefab. The caller gives the controller its item, room and pose
        /// through RestoreFromSaveModel.
        /// </summary>
        private SurfacePlacingItemPlacedController PlaceItem(ItemBase item)
        {
            GameObject go = AssetResourcesManager.InstantiateFromReferenceScaleSaving(item.PrefabsProperties.Prefab);
            SurfacePlacingItemPlacedController controller = go.GetComponent<SurfacePlacingItemPlacedController>();
            return controller;
        }
    }
}
