using System.Collections.Generic;
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;
using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers;
using CoreScripts.DataManagement.SaveLoadManagement;

namespace GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalMapPlaceManagement
{
    /// <summary>
    /// The game locations of GameLocationsData.json, keyed by name, and the one the player is in.
    /// Each location's level is saved apart, under its name.
    /// </summary>
    public class GameLocationsManager
    {
        public Dictionary<string, GameLocation> GameLocations { get; } = new Dictionary<string, GameLocation>();

        public GameLocation CurrentLocation { get; private set; }

        public GameLocationsManager()
        {
            var locationsJson = new JSONObject(ReferencesManager.Instance.GetReference(ReferencesNames.GameLocationsData));
            foreach (var location in MyJsonHelper.ConvertToDictStringObject(locationsJson))
            {
                GameLocations[location.Key] = new GameLocation(location.Key, location.Value);
            }
        }

        /// <summary>
        /// Null for a name no location has.
        /// </summary>
        public GameLocation GetGameLocationByName(string locationName)
        {
            return GameLocations.TryGetValue(locationName ?? string.Empty, out var location) ? location : null;
        }

        /// <summary>
        /// The level components created from now on save to this location.
        /// </summary>
        public void SetCurrentLocation(GameLocation location)
        {
            CurrentLocation = location;
            SaveLoadManager.Instance.SceneComponentSaver.GameLocationName = location.Name;
        }

        /// <summary>
        /// Forgets the saved state of a location's level, so it starts from its template again.
        /// </summary>
        public void ClearLocationSaveData(string locationName)
        {
            SaveLoadManager.Instance.SceneComponentSaver.ClearGameLocation(locationName);
        }
    }
}
