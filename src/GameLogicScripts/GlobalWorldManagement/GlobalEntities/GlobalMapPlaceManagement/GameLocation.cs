using System.Collections.Generic;
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalMapPlaceManagement
{
    /// <summary>
    /// A place on the world map with its own level: where it lies on the map ("global_position"),
    /// where the player appears in its level ("respawn_position") and the heights of its floors
    /// and ceilings, lowest first. Read from one entry of GameLocationsData.json.
    /// </summary>
    public class GameLocation
    {
        public readonly string Name;
        public readonly Vector3 RespawnPosition;
        public readonly List<float> FloorsData;
        public readonly List<float> CeilingsData;

        private readonly Vector3 _globalPosition;

        public GameLocation(string name, JSONObject locationJson)
        {
            Name = name;
            _globalPosition = locationJson.GetVector3Field("global_position");
            RespawnPosition = locationJson.GetVector3Field("respawn_position");
            FloorsData = MyJsonHelper.GetListFloatField(locationJson, "floors_data");
            CeilingsData = MyJsonHelper.GetListFloatField(locationJson, "ceilings_data");
        }

        /// <summary>
        /// A position in this location's level as a position on the world map.
        /// </summary>
        public Vector3 LocalToGlobalPosition(Vector3 localPosition)
        {
            return _globalPosition + localPosition;
        }
    }
}
