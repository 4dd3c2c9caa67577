/*
 * Keeps the list of ceiling items placed on the current location, restores them from the location
 * save and writes them back, and sums their cost and comfort for the rooms. Initialize must run
 * first: it builds the comfort evaluator, subscribes to ceiling item update messages and adds the
 * manager to the scene save list, and ManualDestroy undoes both before destroying the object.
 * After that, Placed and Removed messages keep the list current and mark the data dirty, while
 * RestoreFromSaveData fills the list directly from the saved JSON. GetSaveData rebuilds the save
 * model from the list each time it is called.
 */
using System.Collections.Generic;
using CoreScripts.DataManagement.GameUtilitiesManagement.Evaluators;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers;
using CoreScripts.DataManagement.SaveLoadManagement;
using CoreScripts.DataManagement.SaveLoadManagement.SaveSystem;
using GameLogicScripts.GameDataManagement.EventBusMessages;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.HouseObjects;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.CeilingItems
{
    /// <summary>
    /// Менеджер для управления потолочными предметами на пролокации.
    /// </summary>
    public class CeilingItemsManager : MonoBehaviour, ISavingGameLocationComponent, ISubscriber
    {
        /// <summary>
        /// Все установленные на текущей локации потолочные предметы.
        /// </summary>
        private readonly List<CeilingItemPlacedController> _placedItems = new List<CeilingItemPlacedController>();

        /// <summary>
        /// Set by every message on the ceiling item update topic and by SetDirty from outside;
        /// items added in RestoreFromSaveData leave it unchanged.
        /// </summary>
        private bool _isDirty;
        /// <summary>
        /// Holds the model read on restore and is reused by GetSaveModel, which clears and refills
        /// its list, so it keeps no stale entries.
        /// </summary>
        private CeilingItemsManagerSaveModel _saveModel;
        private IEvaluator _evaluator;

        /// <summary>
        /// Вызывается когда грузится локация на которой менеджер потолочных предметов.
        /// </summary>
        public void Initialize()
        {
            // Stays null until Initialize runs, so GetItemsComfortCoefficientAndTotalCost needs
            // Initialize to have been called first.
            _evaluator = new SigmoidEvaluator(new Vector2(0, 1), new Vector2(1f, 0.5f), -0.539f);

            SubscribeToTopics();
            SaveLoadManager.Instance.SceneComponentSaver.AddComponentToSaveList(this);
        }

        /// <summary>
        /// Ручное уничтожение менеджера потолочных предметов.
        /// </summary>
        public void ManualDestroy()
        {
            UnsubscribeFromTopics();
            SaveLoadManager.Instance.SceneComponentSaver.RemoveComponentFromSaveList(this);
            Destroy(gameObject);
        }

        public void RestoreFromSaveData()
        {
            // A null or empty string means nothing was saved under this component, and the method
            // then adds no items.
            string savedInfo = SaveLoadManager.Instance.SceneComponentSaver.GetGameLocationComponent(this);
            if (!string.IsNullOrEmpty(savedInfo))
            {
                _saveModel = new CeilingItemsManagerSaveModel(new JSONObject(savedInfo));
                HouseManager manager = LevelManager.Instance.GameplayManager.HouseManager;

                for (int i = 0, length = _saveModel.SaveModels.size; i < length; i++)
                {
                    CeilingItemPlacedSaveModel model = _saveModel.SaveModels[i];
                    // Each saved entry gets a fresh prefab instance; an empty ParentRoomId gives
                    // the item no room, which keeps it out of every GetPlacedItemCountInRoom
                    // result.
                    CeilingItemPlacedController controller = PlaceItem(model.Item);
                    controller.RestoreFromSaveModel(model,
                        !string.IsNullOrEmpty(model.ParentRoomId) ? manager.GetRoom(model.ParentRoomId) : null);
                    // Added directly rather than through a Placed message, so a restore does not
                    // mark the manager dirty.
                    AddFurnitureItem(controller);
                }
            }
        }

        /// <summary>
        /// Получает комфорт и общую стоимость установленных объектов в комнатах.
        /// </summary>
        /// <param name="comfortCoefficient">Коэффициент комфорта.</param>
        /// <param name="totalCost">Общая стоимость предметов.</param>
        public void GetItemsComfortCoefficientAndTotalCost(ref float comfortCoefficient, ref int totalCost)
        {
            // Both values are added to what the caller passed in and are never reset here, so the
            // caller chooses the starting totals; totalCost takes the full shop price of every
            // placed item, whether or not it was placed free.
            Dictionary<ItemBase, int> dictionary = new Dictionary<ItemBase, int>();
            foreach (CeilingItemPlacedController controller in _placedItems)
            {
                totalCost += controller.MainItem.BaseProperties.ShopPrice.Value;

                // Counts copies per item with ItemBase equality as the key, so equal items share
                // one count.
                if (dictionary.ContainsKey(controller.MainItem))
                {
                    dictionary[controller.MainItem] += 1;
                }
                else
                {
                    dictionary[controller.MainItem] = 1;
                }
            }

            foreach (KeyValuePair<ItemBase, int> keyValuePair in dictionary)
            {
                // Each copy adds comfort at a weight read at its number, clamped to 1 to 10 and
                // mapped onto 0 to 1: the first copy adds in full, the tenth and later ones half.
                for (int copy = 1; copy <= keyValuePair.Value; copy++)
                {
                    // Example: three copies of one item read the evaluator at 0, 1/9 and 2/9 and
                    // add three weighted coefficients; a twelfth copy clamps to 10 and reads it at
                    // 1.
                    comfortCoefficient += _evaluator.Evaluate((Mathf.Clamp(copy, 1, 10) - 1) / 9f)
                                          * keyValuePair.Key.BaseProperties.ComfortCoefficient;
                }
            }
        }

        public int GetPlacedItemCountInRoom(ItemBase itemToFind, string roomId)
        {
            int count = 0;

            foreach (CeilingItemPlacedController controller in _placedItems)
            {
                // Items with no parent room never match, even when roomId is empty.
                if (controller.ParentRoomController != null && controller.ParentRoomController.UniqueId == roomId)
                {
                    if (controller.MainItem.Equals(itemToFind))
                    {
                        count++;
                    }
                }
            }

            return count;
        }

        private CeilingItemsManagerSaveModel GetSaveModel()
        {
            if (_saveModel == null)
            {
                _saveModel = new CeilingItemsManagerSaveModel(null);
            }

            // Entries follow the order of _placedItems, so items are saved in the order they were
            // added.
            _saveModel.SaveModels.Clear();

            for (int i = 0, length = _placedItems.Count; i < length; i++)
            {
                _saveModel.SaveModels.Add(_placedItems[i].GetSaveModel());
            }

            return _saveModel;
        }

        #region ISavingGameLocationComponent

        /// <summary>
        /// Обязательно должно быть уникальным, потому что по нему
        /// компонент будет определен системой как компонент для сохранения.
        /// </summary>
        public string GetComponentName()
        {
            return "ceiling_items_manager";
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

        #endregion

        public void ReceiveMessage(BaseEventBusMessage baseMessage)
        {
            // Messages on other topics are ignored; on this topic the message is cast to
            // CeilingItemUpdateMessage, so a different message type published there throws an
            // InvalidCastException.
            if (baseMessage.MessageType == Topic.CeilingItemUpdateEvents)
            {
                CeilingItemUpdateMessage message = (CeilingItemUpdateMessage)baseMessage;
                switch (message.UpdateType)
                {
                    case CeilingItemUpdateType.Placed:
                        AddFurnitureItem(message.CeilingItemPlacedController);
                        break;
                    case CeilingItemUpdateType.Removed:
                        RemoveFurnitureItem(message.CeilingItemPlacedController);
                        break;
                }

                // Marks the data dirty for any message on the topic, including update types other
                // than Placed and Removed.
                SetDirty(true);
            }
        }

        private void SubscribeToTopics()
        {
            EventBus.Instance.Subscribe(Topic.CeilingItemUpdateEvents, this);
        }

        private void UnsubscribeFromTopics()
        {
            EventBus.Instance.Unsubscribe(Topic.CeilingItemUpdateEvents, this);
        }

        private void AddFurnitureItem(CeilingItemPlacedController ceilingItem)
        {
            // Skips an item already in the list, so a controller reported twice is kept once.
            if (!_placedItems.Contains(ceilingItem))
            {
                _placedItems.Add(ceilingItem);
            }
        }

        private void RemoveFurnitureItem(CeilingItemPlacedController ceilingItem)
        {
            if (_placedItems.Contains(ceilingItem))
            {
                _placedItems.Remove(ceilingItem);
            }
        }

        /// <summary>
        /// Установка потолочного предмета из сохранения или с позиции где находится инструмент.
        /// </summary>
        /// <param name="item"></param>
        private CeilingItemPlacedController PlaceItem(ItemBase item)
        {
            // Only instantiates the prefab and returns its controller; the caller must restore and
            // position it, and no Placed message is sent.
            GameObject go = AssetResourcesManager.InstantiateFromReferenceScaleSaving(item.PrefabsProperties.Prefab);
            return go.GetComponent<CeilingItemPlacedController>();
        }
    }
}
