/*
 * Save record for a brick hole: surface id, prefab name, world position, local Euler rotation and
 * puttied flag. Null data gives a default record, which BrickHoleInteractive.Initialize then
 * fills. Serialising always writes all five fields.
 */
namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.WorldInteractive
{
    using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions;
    using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;
    using UnityEngine;

    public class BrickHoleSaveModel
    {
        private const string SURFACE_ID_FIELD = "surface_id";
        private const string PREFAB_NAME_FIELD = "prefab_name";
        private const string POSITION_FIELD = "position";
        private const string ROTATION_FIELD = "rotation";
        /// <summary>
        /// The puttied flag is stored under "is_puttied", not under the member's own name.
        /// </summary>
        private const string IS_PUTTIED_FIELD = "is_puttied";

        public string SurfaceId;
        public string PrefabName;

        public Vector3 Position;
        public Vector3 Rotation;

        public bool InPuttyState;

        /// <summary>
        /// Fields are read only when data is given; otherwise strings stay null, vectors zero and
        /// the flag false.
        /// </summary>
        public BrickHoleSaveModel(JSONObject data = null)
        {
            if (data != null)
            {
                SurfaceId = data.GetStringField(SURFACE_ID_FIELD);
                PrefabName = data.GetStringField(PREFAB_NAME_FIELD);

                Position = data.GetVector3Field(POSITION_FIELD);
                Rotation = data.GetVector3Field(ROTATION_FIELD);

                InPuttyState = data.GetBoolField(IS_PUTTIED_FIELD);
            }
        }

        public JSONObject GetSerializedJson()
        {
            JSONObject data = new JSONObject();

            data.AddField(SURFACE_ID_FIELD, SurfaceId);
            data.AddField(PREFAB_NAME_FIELD, PrefabName);
            data.AddField(IS_PUTTIED_FIELD, InPuttyState);

            data.AddVector3(Position, POSITION_FIELD);
            data.AddVector3(Rotation, ROTATION_FIELD);

            return data;
        }
    }
}
