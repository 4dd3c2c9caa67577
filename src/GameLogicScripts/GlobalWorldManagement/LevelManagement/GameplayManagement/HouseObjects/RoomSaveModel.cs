/*
 * Holds one room's saved state (an id, a flag and six lists of per-element save models) and
 * converts it to and from a JSONObject. The constructor reads each list from its own array field
 * and builds each element through that element type's JSONObject constructor. GetSerializedJson
 * writes the same keys back, using each element's own GetSerializedJson. Array fields are written
 * only for non-empty lists and read only when present, so an empty list round-trips as a missing
 * key and loads back empty.
 */
using System.Collections.Generic;
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.WorldInteractive;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.HouseObjects
{
    public class RoomSaveModel
    {
        /// <summary>
        /// Read from "room_unique_id". It becomes an empty string when that key is missing, but
        /// stays null when the model is built without data.
        /// </summary>
        public string RoomUniqueId;
        public bool DoorsAndWindowsSpawned;
        /// <summary>
        /// The list fields are readonly references: the constructor fills them and callers may
        /// change their contents, but the list objects themselves are never replaced, so any held
        /// reference keeps seeing the current contents.
        /// </summary>
        public readonly BetterList<WallSaveModel> WallSaveModels = new BetterList<WallSaveModel>();
        public readonly BetterList<FloorSaveModel> FloorSaveModels = new BetterList<FloorSaveModel>();
        public readonly BetterList<CeilingSaveModel> CeilingSaveModels = new BetterList<CeilingSaveModel>();
        public readonly BetterList<DirtySpotSaveModel> DirtySpotSaveModels = new BetterList<DirtySpotSaveModel>();
        public readonly BetterList<BrickHoleSaveModel> HolesSaveModels = new BetterList<BrickHoleSaveModel>();
        public readonly BetterList<GarbageSaveModel> GarbageSaveModels = new BetterList<GarbageSaveModel>();

        /// <summary>
        /// Passing null yields an empty model. Otherwise each known key is read, and a missing key
        /// leaves its default: false for the flag and an empty list for each array.
        /// </summary>
        public RoomSaveModel(JSONObject data = null)
        {
            WallSaveModels.Clear();
            FloorSaveModels.Clear();
            DirtySpotSaveModels.Clear();
            HolesSaveModels.Clear();
            GarbageSaveModels.Clear();

            if (data != null)
            {
                RoomUniqueId = data.GetStringField("room_unique_id", string.Empty);
                // This key spelling must match the one written in GetSerializedJson, or the flag
                // reads back as false after a save.
                DoorsAndWindowsSpawned = data.GetBoolField("door_and_windows_spawned", false);

                if (data.HasField("room_wall_save_models"))
                {
                    // Each array element becomes one model in array order, so list order survives
                    // a save and load.
                    List<JSONObject> jsonList = data["room_wall_save_models"].list;
                    foreach (JSONObject model in jsonList)
                    {
                        WallSaveModels.Add(new WallSaveModel(model));
                    }
                }
                
                if (data.HasField("room_floor_save_models"))
                {
                    List<JSONObject> jsonList = data["room_floor_save_models"].list;
                    foreach (JSONObject model in jsonList)
                    {
                        FloorSaveModels.Add(new FloorSaveModel(model));
                    }
                }
                
                if (data.HasField("room_ceiling_save_models"))
                {
                    List<JSONObject> jsonList = data["room_ceiling_save_models"].list;
                    foreach (JSONObject model in jsonList)
                    {
                        CeilingSaveModels.Add(new CeilingSaveModel(model));
                    }
                }
                
                if (data.HasField("dirty_spot_save_models"))
                {
                    List<JSONObject> jsonList = data["dirty_spot_save_models"].list;
                    foreach (JSONObject model in jsonList)
                    {
                        DirtySpotSaveModels.Add(new DirtySpotSaveModel(model));
                    }
                }
                
                if (data.HasField("holes_save_models"))
                {
                    List<JSONObject> jsonList = data["holes_save_models"].list;
                    foreach (JSONObject model in jsonList)
                    {
                        HolesSaveModels.Add(new BrickHoleSaveModel(model));
                    }
                }
                
                if (data.HasField("garbage_save_models"))
                {
                    List<JSONObject> jsonList = data["garbage_save_models"].list;
                    foreach (JSONObject model in jsonList)
                    {
                        GarbageSaveModels.Add(new GarbageSaveModel(model));
                    }
                }
            }
        }

        /// <summary>
        /// Builds the object the constructor accepts, with keys and element formats mirroring the
        /// reading code one for one. Loading the result therefore rebuilds the same fields, apart
        /// from empty arrays, which are dropped.
        /// </summary>
        public JSONObject GetSerializedJson()
        {
            JSONObject serializedData = new JSONObject();
            
            // The two scalar fields are written on every call, even when all lists are empty.
            serializedData.AddField("room_unique_id", RoomUniqueId);
            serializedData.AddField("door_and_windows_spawned", DoorsAndWindowsSpawned);
            
            int wallBoxCount = WallSaveModels.size;
            // An empty list leaves its key absent, and the constructor treats an absent key as an
            // empty list, so both forms load the same.
            if (wallBoxCount > 0)
            {
                JSONObject wallSaveModelJson = new JSONObject(JSONObject.Type.ARRAY);
                for (int i = 0; i < wallBoxCount; i++)
                {
                    // Elements are serialized in list order, which is the order the constructor
                    // rebuilds them in.
                    wallSaveModelJson.Add(WallSaveModels[i].GetSerializedJson());
                }
                serializedData.AddField("room_wall_save_models", wallSaveModelJson);
            }
            
            int floorBoxCount = FloorSaveModels.size;
            if (floorBoxCount > 0)
            {
                JSONObject floorSaveModelJson = new JSONObject(JSONObject.Type.ARRAY);
                for (int i = 0; i < floorBoxCount; i++)
                {
                    floorSaveModelJson.Add(FloorSaveModels[i].GetSerializedJson());
                }
                serializedData.AddField("room_floor_save_models", floorSaveModelJson);
            }
            
            int ceilingBoxCount = CeilingSaveModels.size;
            if (ceilingBoxCount > 0)
            {
                JSONObject ceilingSaveModelJson = new JSONObject(JSONObject.Type.ARRAY);
                for (int i = 0; i < ceilingBoxCount; i++)
                {
                    ceilingSaveModelJson.Add(CeilingSaveModels[i].GetSerializedJson());
                }
                serializedData.AddField("room_ceiling_save_models", ceilingSaveModelJson);
            }
            
            int dirtyBoxCount = DirtySpotSaveModels.size;
            if (dirtyBoxCount > 0)
            {
                JSONObject dirtySaveModelJson = new JSONObject(JSONObject.Type.ARRAY);
                for (int i = 0; i < dirtyBoxCount; i++)
                {
                    dirtySaveModelJson.Add(DirtySpotSaveModels[i].GetSerializedJson());
                }
                serializedData.AddField("dirty_spot_save_models", dirtySaveModelJson);
            }
            
            int holesBoxCount = HolesSaveModels.size;
            if (holesBoxCount > 0)
            {
                JSONObject holesSaveModelJson = new JSONObject(JSONObject.Type.ARRAY);
                for (int i = 0; i < holesBoxCount; i++)
                {
                    holesSaveModelJson.Add(HolesSaveModels[i].GetSerializedJson());
                }
                serializedData.AddField("holes_save_models", holesSaveModelJson);
            }
            
            int garbageBoxCount = GarbageSaveModels.size;
            if (garbageBoxCount > 0)
            {
                JSONObject garbageSaveModelJson = new JSONObject(JSONObject.Type.ARRAY);
                for (int i = 0; i < garbageBoxCount; i++)
                {
                    garbageSaveModelJson.Add(GarbageSaveModels[i].GetSerializedJson());
                }
                serializedData.AddField("garbage_save_models", garbageSaveModelJson);
            }
            
            return serializedData;
        }
    }
}
