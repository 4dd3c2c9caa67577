/*
 * Keeps every RoomController and OutsideSpaceController in the scene, and saves and restores them
 * together as one JSON string under the component name "house_manager". Initialize collects the
 * controllers, subscribes to house events and registers with the scene component saver.
 * RestoreFromSaveData then either hands each controller its saved model, matched by unique id, or,
 * when nothing was saved, initializes everything and applies room templates from the current house
 * or work quest. Both paths destroy the scene's NoPlaceableZone objects and mark the manager
 * dirty, as do the listed house events. GetSaveData rebuilds the save model from the live
 * controllers on every call, and ManualDestroy undoes the subscription and registration before
 * tearing down the controllers and this GameObject.
 */
using System.Collections.Generic;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using CoreScripts.DataManagement.SaveLoadManagement;
using CoreScripts.DataManagement.SaveLoadManagement.SaveSystem;
using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement;
using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.WorkManagement.WorkQuestsManagement;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.HouseObjects
{
    public class HouseManager : MonoBehaviour, ISavingGameLocationComponent, ISubscriber
    {
        /// <summary>
        /// Filled once in Initialize from FindObjectsOfType, which skips inactive objects, so rooms
        /// added later are not tracked. Every other method here needs Initialize to have run first.
        /// </summary>
        private List<RoomController> _allRooms;
        private List<OutsideSpaceController> _allOutsideSpace;

        public void Initialize()
        {
            SubscribeToTopics();

            _allRooms = new List<RoomController>(FindObjectsOfType<RoomController>());
            _allOutsideSpace = new List<OutsideSpaceController>(FindObjectsOfType<OutsideSpaceController>());
            // Registers for scene saving; ManualDestroy removes the registration.
            SaveLoadManager.Instance.SceneComponentSaver.AddComponentToSaveList(this);
        }


        /// <summary>
        /// Builds first-time state: every room and outside space is initialized, then room
        /// templates are applied by matching RoomId to UniqueId. A realty house takes templates
        /// from the player's current house. Work takes them from the current quest, where each
        /// entry wraps its data in RoomTemplate. Any other location type gets no template, and
        /// rooms without a matching template keep only their initialized state.
        /// </summary>
        private void InitializeDefaults()
        {
            foreach (var room in _allRooms)
            {
                room.Initialize();
            }

            foreach (var outside in _allOutsideSpace)
            {
                outside.Initialize();
            }
            
            var playerLocationManager = GlobalWorldController.Instance.EntityManager.PlayerController.CurrentLocationManager;
            if (playerLocationManager.CurrentLocationType == LocationType.RealtyHouse)
            {
				var currentHouse = playerLocationManager.PlayerRealtyController.GetCurrentPlayerHouse().GetTemplate();
				foreach (var roomTemplate in currentHouse.RoomTemplates)
				{
					foreach (var room in _allRooms)
					{
						// The break stops at the first room with this id, so if two scene rooms
						// share a UniqueId, only the first gets the template.
						if (roomTemplate.RoomId == room.UniqueId)
						{
							foreach (var itemPair in roomTemplate.SurfaceTemplates)
							{
								room.SetSurfaceState(itemPair.Key, itemPair.Value.SurfaceItem);
							}

							room.SpawnFurnitureInRoom(roomTemplate.Furniture, false);
                            room.GenerateDirt(roomTemplate.GarbageType, roomTemplate.RoomDirt, roomTemplate.RoomGarbage, roomTemplate.CanCreateWallHoles);

							break;
						}
					}
				}
			}
            else if (playerLocationManager.CurrentLocationType == LocationType.Work)
            {
                foreach (var roomTemplate in playerLocationManager.PlayerQuestManager.CurrentQuest.QuestTemplate.RoomTemplates)
                {
                    foreach (var room in _allRooms)
                    {
                        if (roomTemplate.RoomId == room.UniqueId)
                        {
                            foreach (var itemPair in roomTemplate.RoomTemplate.SurfaceTemplates)
                            {
                                room.SetSurfaceState(itemPair.Key, itemPair.Value.SurfaceItem);
                            }

                            room.SpawnFurnitureInRoom(roomTemplate.RoomTemplate.Furniture,true);
                            room.GenerateDirt(roomTemplate.RoomTemplate.GarbageType, roomTemplate.RoomTemplate.RoomDirt, roomTemplate.RoomTemplate.RoomGarbage, roomTemplate.RoomTemplate.CanCreateWallHoles);

                            break;
                        }
                    }
                }
            }
			// Runs on both the default and the restore path; Unity's Destroy takes effect at the
			// end of the frame.
			DestroyNoPlaceZones();


			// Marked dirty so the newly built state gets saved.
			SetDirty(true);
        }

        public void ManualDestroy()
        {
            UnsubscribeFromTopics();
            SaveLoadManager.Instance.SceneComponentSaver.RemoveComponentFromSaveList(this);

            // Iterating from the end keeps indexes valid even if a controller's teardown removes
            // it from this list.
            for (int i = _allRooms.Count - 1; i >= 0; i--)
            {
                _allRooms[i].ManualDestory();
            }

            for (int i = _allOutsideSpace.Count - 1; i >= 0; i--)
            {
                _allOutsideSpace[i].ManualDestory();
            }

            _allRooms.Clear();
            Destroy(gameObject);
        }

        public void RestoreFromSaveData()
        {
            // A null or empty string means nothing was saved, and control falls through to
            // InitializeDefaults.
            string savedData = SaveLoadManager.Instance.SceneComponentSaver.GetGameLocationComponent(this);
            if (!string.IsNullOrEmpty(savedData))
            {
                _saveModel = new HouseManagerSaveModel(new JSONObject(savedData, -2, false, false));

                DestroyNoPlaceZones();

                // If two saved models share an id, the later one wins. Saved models with no
                // matching room are ignored, and rooms with no saved model are initialized without
                // any template.
                Dictionary<string, RoomSaveModel> roomSaveModels = new Dictionary<string, RoomSaveModel>();
                foreach (var saveModel in _saveModel.RoomSaveModels)
                {
                    roomSaveModels[saveModel.RoomUniqueId] = saveModel;
                }

                foreach (var roomController in _allRooms)
                {
                    if (roomSaveModels.ContainsKey(roomController.UniqueId))
                    {
                        roomController.RestoreFromSaveModel(roomSaveModels[roomController.UniqueId]);
                    }
                    else
                    {
                        roomController.Initialize();
                    }
                }

                // Outside spaces are matched the same way, by their UniqueId.
                Dictionary<string, OutsideSpaceSaveModel> outsideSaveModels = new Dictionary<string, OutsideSpaceSaveModel>();
                foreach (var saveModel in _saveModel.OutsideSpaceSaveModels)
                {
                    outsideSaveModels[saveModel.UniqueId] = saveModel;
                }

                foreach (var outsideController in _allOutsideSpace)
                {
                    if (outsideSaveModels.ContainsKey(outsideController.UniqueId))
                    {
                        outsideController.RestoreFromSaveModel(outsideSaveModels[outsideController.UniqueId]);
                    }
                    else
                    {
                        outsideController.Initialize();
                    }
                }

                // Restoring applies no templates; the saved models alone define the state.
                SetDirty(true);
                return;
            }

            InitializeDefaults();
        }

        private HouseManagerSaveModel _saveModel;

        /// <summary>
        /// Reuses the model parsed on restore, if any, but clears and refills both lists from the
        /// live controllers. The result therefore reflects only current state, in _allRooms order.
        /// </summary>
        private HouseManagerSaveModel GetSaveModel()
        {
            if (_saveModel == null)
            {
                _saveModel = new HouseManagerSaveModel();
            }

            _saveModel.RoomSaveModels.Clear();
            for (int i = 0, len = _allRooms.Count; i < len; i++)
            {
                _saveModel.RoomSaveModels.Add(_allRooms[i].GetSaveModel());
            }

            _saveModel.OutsideSpaceSaveModels.Clear();
            for (int i = 0, len = _allOutsideSpace.Count; i < len; i++)
            {
                _saveModel.OutsideSpaceSaveModels.Add(_allOutsideSpace[i].GetSaveModel());
            }

            return _saveModel;
        }

        public string GetComponentName()
        {
            return "house_manager";
        }

        public string GetSaveData()
        {
            return GetSaveModel().GetSerializedJson().ToString();
        }

        #region IsDirty

        /// <summary>
        /// Only ever set to true inside this class; clearing it is left to callers of SetDirty.
        /// </summary>
        private bool _isDirty;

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

        /// <summary>
        /// House-event names that mark the state as needing a save; other names on the topic are
        /// ignored.
        /// </summary>
        private readonly List<string> _saveTriggerNames = new List<string>
        {
            "DestroyGarbage",
            "DestroyDirtySpot",
            "HoleClosed",
            "SurfaceChanged",
            "HoleDestroy",
            "RoomInitialized"
        };

        public void ReceiveMessage(BaseEventBusMessage baseMessage)
        {
            if (baseMessage.MessageType == Topic.HouseEvents)
            {
                if (_saveTriggerNames.Contains(baseMessage.MessageName))
                {
                    SetDirty(true);
                }
            }
        }

        #endregion

        #region Topic subscribing

        private void SubscribeToTopics()
        {
            EventBus.Instance.Subscribe(Topic.HouseEvents, this);
        }

        private void UnsubscribeFromTopics()
        {
            EventBus.Instance.Unsubscribe(Topic.HouseEvents, this);
        }

        #endregion

        /// <summary>
        /// Linear search that returns the first room with this id, or null if none matches.
        /// </summary>
        public RoomController GetRoom(string id)
        {
            foreach (var room in _allRooms)
            {
                if (room.UniqueId == id)
                {
                    return room;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the live list, so changes made by a caller alter what gets saved.
        /// </summary>
        public List<RoomController> GetAllRooms()
        {
            return _allRooms;
        }

		private void DestroyNoPlaceZones()
		{
			var ZonesForClear = FindObjectsOfType<NoPlaceableZone>();
			foreach (var z in ZonesForClear)
			{
				Destroy(z.gameObject);
			}
		}
    	

    }

    /// <summary>
    /// Persisted form of the house: one list of room models and one of outside-space models, read
    /// from and written to a JSON object.
    /// </summary>
    public class HouseManagerSaveModel
    {
        public BetterList<RoomSaveModel> RoomSaveModels = new BetterList<RoomSaveModel>();
        public BetterList<OutsideSpaceSaveModel> OutsideSpaceSaveModels = new BetterList<OutsideSpaceSaveModel>();

        public HouseManagerSaveModel(JSONObject saveData = null)
        {
            RoomSaveModels.Clear();
            OutsideSpaceSaveModels.Clear();
            // A missing key leaves its list empty. This matches GetSerializedJson, which omits a
            // key when its list has no entries, so empty lists survive a save and load.
            if (saveData != null)
            {
                if (saveData.HasField("room_save_models"))
                {
                    var roomSaveModelsJsonObject = saveData["room_save_models"];

                    List<JSONObject> roomSaveModels = roomSaveModelsJsonObject.list;
                    foreach (var roomSaveModel in roomSaveModels)
                    {
                        RoomSaveModels.Add(new RoomSaveModel(roomSaveModel));
                    }
                }

                if (saveData.HasField("outside_space_save_models"))
                {
                    var outsideSaveModelsJsonObject = saveData["outside_space_save_models"];

                    List<JSONObject> roomSaveModels = outsideSaveModelsJsonObject.list;
                    foreach (var roomSaveModel in roomSaveModels)
                    {
                        OutsideSpaceSaveModels.Add(new OutsideSpaceSaveModel(roomSaveModel));
                    }
                }
            }
        }

        public JSONObject GetSerializedJson()
        {
            JSONObject jsonObject = new JSONObject();

            var roomCount = RoomSaveModels.size;
            if (roomCount > 0)
            {
                JSONObject roomSaveModelJsonObjectOther = new JSONObject(JSONObject.Type.ARRAY);
                for (int i = 0; i < roomCount; i++)
                {
                    roomSaveModelJsonObjectOther.Add(RoomSaveModels[i].GetSerializedJson());
                }

                jsonObject.AddField("room_save_models", roomSaveModelJsonObjectOther);
            }

            var outsideRoomCount = OutsideSpaceSaveModels.size;
            if (outsideRoomCount > 0)
            {
                JSONObject roomSaveModelJsonObject = new JSONObject(JSONObject.Type.ARRAY);
                for (int i = 0; i < outsideRoomCount; i++)
                {
                    roomSaveModelJsonObject.Add(OutsideSpaceSaveModels[i].GetSerializedJson());
                }

                jsonObject.AddField("outside_space_save_models", roomSaveModelJsonObject);
            }

            return jsonObject;
        }
    }
}
