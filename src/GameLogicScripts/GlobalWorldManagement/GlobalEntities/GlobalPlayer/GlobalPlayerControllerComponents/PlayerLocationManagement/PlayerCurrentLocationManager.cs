using GameLogicScripts.GameDataManagement;
using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.RealtyManagement;
using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.WorkManagement;
using GameLogicScripts.GlobalWorldManagement.LevelManagement;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement
{
    /// <summary>
    /// Where the player is: in one of their houses, or at the place of their current job with its
    /// quest. Owns the houses, the jobs and the quest, and moves the player between locations.
    /// </summary>
    public class PlayerCurrentLocationManager
    {
        private readonly GlobalPlayerController _globalPlayer;

        /// <summary>
        /// A work location the player has left: its level is forgotten once the next level is in.
        /// </summary>
        private string _lastLocationToClear;

        public PlayerCurrentLocationManager(GlobalPlayerController globalPlayer)
        {
            _globalPlayer = globalPlayer;
            PlayerRealtyController = new PlayerRealtyController(this);
            PlayerWorkController = new PlayerWorkController(this);
            PlayerQuestManager = new PlayerQuestManager(this);
        }

        public PlayerRealtyController PlayerRealtyController { get; private set; }
        public PlayerWorkController PlayerWorkController { get; private set; }
        public PlayerQuestManager PlayerQuestManager { get; private set; }

        /// <summary>
        /// The player is at work while they have a job.
        /// </summary>
        public LocationType CurrentLocationType
        {
            get { return PlayerWorkController.IsOnWorkNow() ? LocationType.Work : LocationType.RealtyHouse; }
        }

        /// <summary>
        /// At work the player is in none of their houses.
        /// </summary>
        public void RestoreFromSaveData()
        {
            PlayerRealtyController.RestoreFromSaveData();
            PlayerWorkController.RestoreFromSaveData();
            if (CurrentLocationType == LocationType.Work)
            {
                PlayerRealtyController.SetCurrentPlayerHouse(null);
            }
        }

        public void ManualUpdate(float deltaTime)
        {
            PlayerWorkController.ManualUpdate(deltaTime);
        }

        public void ManualDestroy()
        {
            PlayerRealtyController.ManualDestroy();
            PlayerWorkController.ManualDestroy();
            PlayerQuestManager.ManualDestroy();
        }

        public void ClearLastLocationIfNeeded()
        {
            if (_lastLocationToClear != null)
            {
                _globalPlayer.GetWorldController().GameLocationManager.ClearLocationSaveData(_lastLocationToClear);
                _lastLocationToClear = null;
            }
        }

        /// <summary>
        /// Measures the loaded level: the house's worth at home, the quest rooms' dirt and garbage
        /// at work.
        /// </summary>
        public void UpdateLocationDataAfterLevelRestore()
        {
            if (CurrentLocationType == LocationType.RealtyHouse)
            {
                PlayerRealtyController.UpdateHouseDataFromLevel();
                return;
            }

            foreach (var room in LevelManager.Instance.GameplayManager.HouseManager.GetAllRooms())
            {
                PlayerQuestManager.GetQuestRoomController(room.UniqueId)?.UpdateStateFromRoom(room);
            }
        }

        /// <summary>
        /// Leaving work ends the job; the quest is ended before, by whoever asks to leave.
        /// </summary>
        public void GoToRealtyLocation(RealtyHouseController house)
        {
            MainGameLogicManager.Instance.SwitchLevel(() =>
            {
                if (CurrentLocationType == LocationType.Work)
                {
                    _lastLocationToClear = PlayerWorkController.GetCurrentWorkLocation().GetTemplate().GameLocationName;
                    PlayerWorkController.SetCurrentWorkLocation(null);
                    PlayerWorkController.SetDirty(true);
                }
                PlayerRealtyController.SetCurrentPlayerHouse(house);
                PlayerRealtyController.SetDirty(true);
                MoveTo(house.GetTemplate().GameLocationName);
            });
        }

        /// <summary>
        /// The job's quest starts when its level is in (PlayerQuestManager.CreateQuestFromSaveData).
        /// </summary>
        public void GoToWorkLocation(WorkLocationController workLocation)
        {
            MainGameLogicManager.Instance.SwitchLevel(() =>
            {
                PlayerRealtyController.SetCurrentPlayerHouse(null);
                PlayerRealtyController.SetDirty(true);
                PlayerWorkController.SetCurrentWorkLocation(workLocation);
                PlayerWorkController.SetDirty(true);
                MoveTo(workLocation.GetTemplate().GameLocationName);
            });
        }

        private void MoveTo(string locationName)
        {
            var locationsManager = _globalPlayer.GetWorldController().GameLocationManager;
            var location = locationsManager.GetGameLocationByName(locationName);
            locationsManager.SetCurrentLocation(location);
            _globalPlayer.UpdateLocalPosition(location, location.RespawnPosition, Vector3.zero);
        }
    }
}
