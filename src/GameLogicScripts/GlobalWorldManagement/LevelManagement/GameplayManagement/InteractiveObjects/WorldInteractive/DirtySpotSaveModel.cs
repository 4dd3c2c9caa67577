/*
 * Moves one dirt spot's save data between its public fields and a JSONObject. The constructor
 * reads the five keys when it is given data. GetSerializedJson writes the same five keys back, so
 * what one writes the other reads.
 */
namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.WorldInteractive
{
    using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;
    using UnityEngine;

    /// <summary>
    /// Save data for one dirt spot: its surface, prefab and pose (world position, local euler
    /// angles and local scale).
    /// </summary>
    public class DirtySpotSaveModel
    {
        /// <summary>
        /// Reading and writing share these keys, so changing one means data saved under the old key
        /// is no longer found.
        /// </summary>
        private const string SURFACE_ID_FIELD = "surface_id";
        private const string PREFAB_NAME_FIELD = "prefab_name";
        private const string POSITION_FIELD = "position";
        private const string ROTATION_FIELD = "rotation";
        private const string SCALE_FIELD = "scale";

        public string SurfaceId;
        public string PrefabName;

        public Vector3 Position;
        public Vector3 Rotation;
        public Vector3 Scale;

        /// <summary>
        /// With null data, the default, no field is set: both strings stay null and all three
        /// vectors stay (0, 0, 0), Scale included.
        /// </summary>
        public DirtySpotSaveModel(JSONObject data = null)
        {
            if (data != null)
            {
                SurfaceId = data.GetStringField(SURFACE_ID_FIELD);
                PrefabName = data.GetStringField(PREFAB_NAME_FIELD);

                Position = data.GetVector3Field(POSITION_FIELD);
                Rotation = data.GetVector3Field(ROTATION_FIELD);
                Scale = data.GetVector3Field(SCALE_FIELD);
            }
        }

        public JSONObject GetSerializedJson()
        {
            JSONObject data = new JSONObject();

            data.AddField(SURFACE_ID_FIELD, SurfaceId);
            data.AddField(PREFAB_NAME_FIELD, PrefabName);

            // AddVector3 takes the vector first and the key second, the reverse of AddField above.
            data.AddVector3(Position, POSITION_FIELD);
            data.AddVector3(Rotation, ROTATION_FIELD);
            data.AddVector3(Scale, SCALE_FIELD);

            return data;
        }
    }
}
