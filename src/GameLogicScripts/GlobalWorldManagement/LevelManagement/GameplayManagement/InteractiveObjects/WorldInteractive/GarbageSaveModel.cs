/*
 * Moves one garbage piece's save data between its public fields and a JSONObject, under three keys
 * that the constructor and GetSerializedJson share. Unlike the dirt spot model, it keeps no
 * surface id and no scale.
 */
namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.WorldInteractive
{
    using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;
    using UnityEngine;

    /// <summary>
    /// Save data for one garbage piece: its prefab and world pose (position and euler angles).
    /// </summary>
    public class GarbageSaveModel
    {
        private const string PREFAB_NAME_FIELD = "prefab_name";
        private const string POSITION_FIELD = "position";
        private const string ROTATION_FIELD = "rotation";

        public string PrefabName;

        public Vector3 Position;
        public Vector3 Rotation;

        /// <summary>
        /// GarbageInteractive.GetSaveModel calls this without data and then fills the fields from
        /// its transform. Until then, PrefabName is null and both vectors are zero.
        /// </summary>
        public GarbageSaveModel(JSONObject data = null)
        {
            if (data != null)
            {
                PrefabName = data.GetStringField(PREFAB_NAME_FIELD);

                Position = data.GetVector3Field(POSITION_FIELD);
                Rotation = data.GetVector3Field(ROTATION_FIELD);
            }
        }

        public JSONObject GetSerializedJson()
        {
            JSONObject data = new JSONObject();

            data.AddField(PREFAB_NAME_FIELD, PrefabName);

            data.AddVector3(Position, POSITION_FIELD);
            data.AddVector3(Rotation, ROTATION_FIELD);

            return data;
        }
    }
}
