/*
 * Tracks every placed wall furniture item and saves it through the scene component saver.
 * Initialize must run first: it builds the comfort evaluator, subscribes to
 * WallFurnitureUpdateEvents and registers for saving; ManualDestroy undoes both before destroying
 * the object. Placed and Removed messages keep the list current and mark the manager dirty.
 * RestoreFromSaveData rebuilds items from JSON and adds them directly. The list also feeds
 * comfort, cost and per-room count queries.
 */
namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.WallFurnitureItems
{
    using System.Collections.Generic;
    using System.Linq;
    using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
    using CoreScripts.DataManagement.GameUtilitiesManagement.Evaluators;
    using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions;
    using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers;
    using CoreScripts.DataManagement.SaveLoadManagement;
    using CoreScripts.DataManagement.SaveLoadManagement.SaveSystem;
    using GameDataManagement.EventBusMessages;
    using GameDataManagement.TemplateSystem.Items.ItemBaseManagement;
    using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.HouseObjects;
    using UnityEngine;

    public class WallFurnitureItemsManager : MonoBehaviour, ISavingGameLocationComponent, ISubscriber
    {
        /// <summary>
        /// Set true by every wall furniture update message; read through IsDirty.
        /// </summary>
        private bool _isDirty;

        /// <summary>
        /// Holds no duplicates, because AddWallFurnitureItem checks Contains first.
        /// </summary>
        private readonly List<WallFurnitureItemPlacedController> _placedItems = new List<WallFurnitureItemPlacedController>();

        /// <summary>
        /// Reused across saves; GetSaveModel clears it and refills it from the live list.
        /// </summary>
        private WallFurnitureManagerSaveModel _saveModel;

        private IEvaluator _evaluator;

        public void Initialize()
        {
            // Weights each further copy of an item type in GetItemsComfortCoefficientAndTotalCost.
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

        /// <summary>
        /// A null or empty save string restores nothing. Otherwise each record is instantiated,
        /// restored and added without publishing a Placed message, and without setting dirty.
        /// </summary>
        public void RestoreFromSaveData()
        {
            var saveData = SaveLoadManager.Instance.SceneComponentSaver.GetGameLocationComponent(this);

            if (!string.IsNullOrEmpty(saveData))
            {
                _saveModel = new WallFurnitureManagerSaveModel(new JSONObject(saveData));

                var houseManager = LevelManager.Instance.GameplayManager.HouseManager;

                for (int i = 0, n = _saveModel.SaveModels.size; i < n; i++)
                {
                    var model = _saveModel.SaveModels[i];
                    var placedController = PlaceItem(model.Item);
                    // An empty room id restores the item with no room, and
                    // GetPlacedItemCountInRoom then never counts it.
                    placedController.RestoreFromSaveModel(model, !string.IsNullOrEmpty(model.ParentRoomId) ?
                        houseManager.GetRoom(model.ParentRoomId) :
                        null);
                    AddWallFurnitureItem(placedController);
                }
            }
        }

        /// <summary>
        /// Adds to the caller's values rather than resetting them. Cost includes every placed
        /// item's shop price, including items that were placed free. Copies are grouped by ItemBase
        /// as a dictionary key before weighting.
        /// </summary>
        public void GetItemsComfortCoefficientAndTotalCost(ref float comfortCoefficient, ref int totalCost)
        {
            Dictionary<ItemBase, int> itemCounter = new Dictionary<ItemBase, int>();

            foreach (var item in _placedItems)
            {
                totalCost += item.MainItem.BaseProperties.ShopPrice.Value;

                if (itemCounter.ContainsKey(item.MainItem))
                {
                    ++itemCounter[item.MainItem];
                }
                else
                {
                    itemCounter[item.MainItem] = 1;
                }
            }

            foreach (var item in itemCounter)
            {
                // Each copy of an item type adds comfort at a weight read at its number, clamped
                // to 1..10 and mapped to 0..1. Example: the 4th copy reads (4 - 1) / 9 = 0.333; the
                // 12th reads as the 10th, 1.
                for (int copy = 1; copy <= item.Value; copy++)
                {
                    // Three copies of one item add its coefficient times the evaluator at 0, 1/9
                    // and 2/9.
                    comfortCoefficient += _evaluator.Evaluate((Mathf.Clamp(copy, 1, 10) - 1) / 9f) * (float)item.Key.BaseProperties.ComfortCoefficient;
                }
            }
        }

        /// <summary>
        /// Items with no room are skipped; matching uses the room's UniqueId and ItemBase.Equals.
        /// </summary>
        public int GetPlacedItemCountInRoom(ItemBase itemToFind, string roomId)
        {
            int countResult = 0;

            foreach (var item in _placedItems)
            {
                if (item.ParentRoomController != null &&
                    item.ParentRoomController.UniqueId == roomId &&
                    item.MainItem.Equals(itemToFind))
                {
                    ++countResult;
                }
            }

            return countResult;
        }

        /// <summary>
        /// Created lazily when nothing was restored; the list is rebuilt on each call from every
        /// placed item.
        /// </summary>
        private WallFurnitureManagerSaveModel GetSaveModel()
        {
            if (_saveModel == null)
            {
                _saveModel = new WallFurnitureManagerSaveModel();
            }

            _saveModel.SaveModels.Clear();

            for (int i = 0, n = _placedItems.Count; i < n; i++)
            {
                _saveModel.SaveModels.Add(_placedItems[i].GetSaveModel());
            }

            return _saveModel;
        }

        /// <summary>
        /// Key under which the scene component saver files this component's data.
        /// </summary>
        public string GetComponentName()
        {
            return "wall_furniture_items_manager";
        }

        /// <summary>
        /// With no placed items this serialises to an object without the list field.
        /// </summary>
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
        /// Only wall furniture topics are handled, and dirty is set even for update types other
        /// than Placed and Removed.
        /// </summary>
        public void ReceiveMessage(BaseEventBusMessage baseMessage)
        {
            if (baseMessage.MessageType == Topic.WallFurnitureUpdateEvents)
            {
                var mess = (WallFurnitureUpdateMessage)baseMessage;

                if (mess.UpdateType == WallFurnitureUpdateType.Placed)
                {
                    AddWallFurnitureItem(mess.WallFurnitureController);
                }
                else if (mess.UpdateType == WallFurnitureUpdateType.Removed)
                {
                    RemoveWallFurnitureItem(mess.WallFurnitureController);
                }

                SetDirty(true);
            }
        }

        private void SubscribeToTopics()
        {
            EventBus.Instance.Subscribe(Topic.WallFurnitureUpdateEvents, this);
        }

        private void UnsubscribeFromTopics()
        {
            EventBus.Instance.Unsubscribe(Topic.WallFurnitureUpdateEvents, this);
        }

        private void AddWallFurnitureItem(WallFurnitureItemPlacedController furnitureItem)
        {
            if (!_placedItems.Contains(furnitureItem))
            {
                _placedItems.Add(furnitureItem);
            }
        }

        private void RemoveWallFurnitureItem(WallFurnitureItemPlacedController furnitureItem)
        {
            if (_placedItems.Contains(furnitureItem))
            {
                _placedItems.Remove(furnitureItem);
            }
        }

        /// <summary>
        /// Instantiates the item's prefab and returns its placed controller with no pose or item
        /// data set; RestoreFromSaveData fills those.
        /// </summary>
        private WallFurnitureItemPlacedController PlaceItem(ItemBase item)
        {
            GameObject newFurnitureItem = AssetResourcesManager.InstantiateFromReferenceScaleSaving(
                item.PrefabsProperties.Prefab);

            return newFurnitureItem.GetComponent<WallFurnitureItemPlacedController>();
        }
    }
}
