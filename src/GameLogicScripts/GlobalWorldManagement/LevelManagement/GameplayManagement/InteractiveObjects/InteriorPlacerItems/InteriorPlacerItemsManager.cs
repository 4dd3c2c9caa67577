/*
 * Gathers every InteriorPlacer present when Initialize runs and persists their contents as one
 * scene save component. It marks itself dirty on placer update messages so the saver knows to
 * write it. On load, saved entries are matched to placers by unique id; any placer without an
 * entry is initialized fresh. It also sums the price and comfort of placed items, and counts how
 * many times an item appears in a room.
 */
using System.Collections.Generic;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;
using CoreScripts.DataManagement.SaveLoadManagement;
using CoreScripts.DataManagement.SaveLoadManagement.SaveSystem;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.InteriorPlacerItems
{
    public class InteriorPlacerItemsManager : MonoBehaviour, ISavingGameLocationComponent, ISubscriber
    {
        /// <summary>
        /// Filled only in Initialize, which must run before any other method here.
        /// </summary>
        private List<InteriorPlacer>          _placers;
        /// <summary>
        /// Set by placer events; it is cleared only when the saver calls SetDirty.
        /// </summary>
        private bool                          _isDirty;
        private InteriorPlacerItemsManagerSaveModel _saveModel;
        
        #region Public methods

        public void Initialize()
        {
            // FindObjectsOfType does not return inactive objects, so placers on inactive
            // GameObjects are left out.
            _placers = new List<InteriorPlacer>(FindObjectsOfType<InteriorPlacer>());
            
            SubscribeToTopics();
            SaveLoadManager.Instance.SceneComponentSaver.AddComponentToSaveList(this);
        }

        public void InitializeDefaults()
        {
            foreach (var placer in _placers)
            {
                placer.Initialize();
            }
        }

        public void ManualDestroy()
        {
            UnsubscribeFromTopics();
            
            // Each placer is torn down. The manager then leaves the save list and destroys its own
            // GameObject.
            for (int i = _placers.Count - 1; i >= 0; i--)
            {
                _placers[i].ManualDestory();
            }
            
            SaveLoadManager.Instance.SceneComponentSaver.RemoveComponentFromSaveList(this);
            Destroy(gameObject);
        }

        public void RestoreFromSaveData()
        {
            string saveData = SaveLoadManager.Instance.SceneComponentSaver.GetGameLocationComponent(this);
            // An empty or missing save falls through to InitializeDefaults.
            if (!string.IsNullOrEmpty(saveData))
            {
                // The parsed model is kept so GetSaveModel reuses it.
                _saveModel = new InteriorPlacerItemsManagerSaveModel(new JSONObject(saveData));
                var placersSaveData = new Dictionary<string, InteriorPlacerSaveModel>();
                foreach (var saveModel in _saveModel.SaveModels)
                {
                    // If two entries share an id, the later one wins.
                    placersSaveData[saveModel.PlacerUniqueId] = saveModel;
                }
                
                foreach (var placer in _placers)
                {
                    // Saved entries with no matching placer are ignored.
                    if (placersSaveData.ContainsKey(placer.UniqueIdComponent.UniqueId))
                    {
                        placer.RestoreFromSaveModel(placersSaveData[placer.UniqueIdComponent.UniqueId]);
                    }
                    else
                    {
                        placer.Initialize();
                    }
                }
            }
            else
            {
                InitializeDefaults();
            }
        }
        
        /// <summary>
        /// Adds onto the caller's values instead of resetting them. For example, starting from 0
        /// and 0 with placed items priced 100 and 50, and comfort 0.2 and 0.3, the result is 150
        /// and 0.5.
        /// </summary>
        public void GetItemsComfortCoefficientAndTotalCost(ref float comfortCoefficient, ref int totalCost)
        {
            foreach (var placer in _placers)
            {
                if (placer.IsFree())
                {
                    continue;
                }
                
                var item = placer.GetPlacedItem();
                // Skips placers that report a placed item equal to the null item.
                if (item == ItemBase.ItemBaseNull)
                {
                    continue;
                }
                
                totalCost         += item.BaseProperties.ShopPrice.Value;
                comfortCoefficient += item.BaseProperties.ComfortCoefficient;
            }
        }

        public int GetPlacedItemCountInRoom(ItemBase itemToFind, string roomId)
        {
            int num = 0;
            foreach (var placer in _placers)
            {
                // Placers with no parent room are never counted.
                if (placer.ParentRoom != null && placer.ParentRoom.UniqueId == roomId && placer.GetPlacedItem().Equals(itemToFind))
                {
                    num++;
                }
            }
            
            return num;
        }
        
        #endregion
        
        #region Save/Load

        private InteriorPlacerItemsManagerSaveModel GetSaveModel()
        {
            if (_saveModel == null)
            {
                _saveModel = new InteriorPlacerItemsManagerSaveModel();
            }

            // Rebuilt from scratch each save, one entry per placer, in _placers order, whether the
            // placer is free or not.
            _saveModel.SaveModels.Clear();
            var count = _placers.Count;
            
            for (int i = 0; i < count; i++)
            {
                    _saveModel.SaveModels.Add(_placers[i].GetSaveModel());
            }
            
            return _saveModel;
        }
        
        public string GetComponentName()
        {
            // Key under which the scene saver stores this component.
            return "interior_placer_items_manager";
        }

        public string GetSaveData()
        {
            var json = GetSaveModel().GetSerializedJson().ToString();
            
            return json;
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

        #region ISubscriber

        public void ReceiveMessage(BaseEventBusMessage baseMessage)
        {
            if (baseMessage.MessageType == Topic.InteriorPlacerUpdateEvents)
            {
                // Any other message name on this topic leaves the dirty flag unchanged.
                if (baseMessage.MessageName == "placed_object" || baseMessage.MessageName == "removed_object" || baseMessage.MessageName == "room_initialized")
                {
                    SetDirty(true);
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
    }
}
