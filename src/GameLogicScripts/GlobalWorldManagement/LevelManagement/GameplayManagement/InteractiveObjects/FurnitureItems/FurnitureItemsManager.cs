/*
 * Keeps the list of furniture placed in the current location, fed by Placed and Removed messages
 * on the furniture topic, and writes it to and reads it from the scene save under the current
 * location and a fixed component name. Initialize must run first: it builds the comfort curve,
 * subscribes and registers with the saver, while ManualDestroy undoes both and destroys the
 * object. On restore each saved entry is instantiated and added to the list directly. The list
 * also yields the total price and comfort of all placed items.
 */
using System.Collections.Generic;
using CoreScripts.DataManagement.GameUtilitiesManagement;
using CoreScripts.DataManagement.GameUtilitiesManagement.Evaluators;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers;
using CoreScripts.DataManagement.SaveLoadManagement;
using CoreScripts.DataManagement.SaveLoadManagement.SaveSystem;
using GameLogicScripts.GameDataManagement.EventBusMessages;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;
using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.HouseObjects;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.FurnitureItems
{
    public class FurnitureItemsManager : MonoBehaviour, ISavingGameLocationComponent, ISubscriber
    {
        /// <summary>
        /// Set by any furniture update message, so the saver knows the data changed.
        /// </summary>
        private          bool                    _isDirty;
        private          FurnitureManagerSaveModel  _saveModel;
        private readonly List<FurnitureItemPlacedController> _placedItems = new List<FurnitureItemPlacedController>();
        private          IEvaluator              _evaluator;

        public void Initialize()
        {
            // Curve used to weigh repeated copies of the same item in the comfort sum.
            _evaluator = new SigmoidEvaluator(new Vector2(0, 1), new Vector2(1f, 0.5f), -0.539f);
            SubscribeToTopics();
            SaveLoadManager.Instance.SceneComponentSaver.AddComponentToSaveList(this);
        }

        public void ManualDestroy()
        {
            UnsubscribeFromTopics();
            SaveLoadManager.Instance.SceneComponentSaver.RemoveComponentFromSaveList(this);
            Destroy(gameObject);
        }

        public void RestoreFromSaveData()
        {
            string json = SaveLoadManager.Instance.SceneComponentSaver.GetGameLocationComponent(this);
            if (!string.IsNullOrEmpty(json))
            {
                _saveModel = new FurnitureManagerSaveModel(new JSONObject(json));
                HouseManager houseManager = LevelManager.Instance.GameplayManager.HouseManager;
                // Rooms are looked up by their saved id; an entry without a room id is restored
                // with no room.
                for (int i = 0, count = _saveModel.SaveModels.size; i < count; i++)
                {
                    FurnitureItemPlacedSaveModel saveModel = _saveModel.SaveModels[i];
                    FurnitureItemPlacedController prefab = PlaceItem(saveModel.Item);
                    prefab.RestoreFromSaveModel(saveModel, !string.IsNullOrEmpty(saveModel.ParentRoomId) ? houseManager.GetRoom(saveModel.ParentRoomId) : null);
                    // Added here directly; AddFurnitureItem ignores a repeat if the same
                    // controller also arrives by message.
                    AddFurnitureItem(prefab);
                }
            }
        }

        /// <summary>
        /// Adds to the caller's values instead of resetting them, so other sources can be summed
        /// in; with nothing placed, both stay as passed in.
        /// </summary>
        public void GetItemsComfortCoefficientAndTotalCost(ref float comfortCoefficient, ref int totalCost)
        {
            // Cost counts every copy at its price, comfort every copy at a weight that falls with
            // its number among the copies of its item.
            var itemCounts = new Dictionary<ItemBase, int>();
            foreach (FurnitureItemPlacedController controller in _placedItems)
            {
                totalCost += controller.MainItem.BaseProperties.ShopPrice.Value;
                if (itemCounts.ContainsKey(controller.MainItem))
                {
                    itemCounts[controller.MainItem]++;
                }
                else
                {
                    itemCounts[controller.MainItem] = 1;
                }
            }

            foreach (KeyValuePair<ItemBase, int> pair in itemCounts)
            {
                // A copy's number is clamped to 1..10 and mapped to 0..1, e.g. the 1st copy reads
                // 0, the 4th 0.333 and the 10th or later 1, where each copy adds half.
                for (int copy = 1; copy <= pair.Value; copy++)
                {
                    comfortCoefficient += _evaluator.Evaluate((Mathf.Clamp(copy, 1, 10) - 1) / (10f - 1f)) * pair.Key.BaseProperties.ComfortCoefficient;
                }
            }
        }

        /// <summary>
        /// Counts copies of the given item in the room with this id; items with no room are never
        /// counted.
        /// </summary>
        public int GetPlacedItemCountInRoom(ItemBase itemToFind, string roomId)
        {
            int count = 0;
            foreach (FurnitureItemPlacedController controller in _placedItems)
            {
                if (controller.ParentRoomController != null && controller.ParentRoomController.UniqueId == roomId && controller.MainItem.Equals(itemToFind))
                {
                    count++;
                }
            }

            return count;
        }

        private FurnitureManagerSaveModel GetSaveModel()
        {
            // One model is reused and rebuilt from the current list on every save, so it matches
            // the list at that moment, in list order.
            if (_saveModel == null)
            {
                _saveModel = new FurnitureManagerSaveModel();
            }
            _saveModel.SaveModels.Clear();
            for (int i = 0, count = _placedItems.Count; i < count; i++)
            {
                _saveModel.SaveModels.Add(_placedItems[i].GetSaveModel());
            }

            return _saveModel;
        }

        public string GetGameLocationName()
        {
            // Save data is keyed by the player's current location, so the manager writes to
            // whichever location is current.
            return GlobalWorldController.Instance.GetCurrentPlayerLocation().Name;
        }

        public string GetComponentName()
        {
            return "furniture_items_manager";
        }

        public string GetSaveData() => GetSaveModel().GetSerializedJson().ToString();
        public bool IsDirty() => _isDirty;
        public void SetDirty(bool isDirty) => _isDirty = isDirty;

        /// <summary>
        /// Any message on the furniture topic marks the data dirty, even one whose update type is
        /// neither Placed nor Removed.
        /// </summary>
        public void ReceiveMessage(BaseEventBusMessage baseMessage)
        {
            if (baseMessage.MessageType == Topic.FurnitureUpdateEvents)
            {
                var message = (FurnitureUpdateMessage) baseMessage;
                if (message.UpdateType == FurnitureUpdateType.Placed)
                {
                    AddFurnitureItem(message.FurnitureController);
                }
                else if (message.UpdateType == FurnitureUpdateType.Removed)
                {
                    RemoveFurnitureItem(message.FurnitureController);
                }
                
                SetDirty(true);
            }
        }
        
        private void SubscribeToTopics()
        {
            EventBus.Instance.Subscribe(Topic.FurnitureUpdateEvents, this);
        }

        private void UnsubscribeFromTopics()
        {
            EventBus.Instance.Unsubscribe(Topic.FurnitureUpdateEvents, this);
        }

        private void AddFurnitureItem(FurnitureItemPlacedController furnitureItem)
        {
            // Duplicates are ignored, so an item announced twice is counted and saved once.
            if (!_placedItems.Contains(furnitureItem))
            {
                _placedItems.Add(furnitureItem);
            }
        }

        private void RemoveFurnitureItem(FurnitureItemPlacedController furnitureItem)
        {
            // Removing an item that is not in the list does nothing.
            if (_placedItems.Contains(furnitureItem))
            {
                _placedItems.Remove(furnitureItem);
            }
        }

        private FurnitureItemPlacedController PlaceItem(ItemBase item)
        {
            // Instantiated with no parent; the caller restores the rest from the save model.
            GameObject go = AssetResourcesManager.InstantiateFromReferenceScaleSaving(item.PrefabsProperties.Prefab, null);
            return go.GetComponent<FurnitureItemPlacedController>();
        }
    }
}
