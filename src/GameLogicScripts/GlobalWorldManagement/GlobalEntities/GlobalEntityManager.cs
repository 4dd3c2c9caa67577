using CoreScripts.DataManagement.SaveLoadManagement;
using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer;

namespace GameLogicScripts.GlobalWorldManagement.GlobalEntities
{
    /// <summary>
    /// Owns the world's entities: the global player, created with the manager, restored from the
    /// save, ticked by the world and destroyed with it.
    /// </summary>
    public class GlobalEntityManager
    {
        private readonly GlobalWorldController _worldController;

        public GlobalEntityManager(GlobalWorldController worldController)
        {
            _worldController = worldController;
            PlayerController = new GlobalPlayerController(worldController);
        }

        public GlobalPlayerController PlayerController { get; private set; }

        /// <summary>
        /// The player's place comes first: the world's current location follows it, and the
        /// houses, the job and the quest are restored after.
        /// </summary>
        public void RestoreFromSaveData()
        {
            PlayerController.DataSerializationController.RestoreFromSaveData();
            _worldController.GameLocationManager.SetCurrentLocation(PlayerController.CurrentLocation);
            PlayerController.CurrentLocationManager.RestoreFromSaveData();
        }

        public void ManualUpdate(float deltaTime)
        {
            PlayerController.ManualUpdate(deltaTime);
        }

        /// <summary>
        /// The player's parts stop saving; a level still loaded loses its player view.
        /// </summary>
        public void ManualDestroy()
        {
            SaveLoadManager.Instance.CommonComponentSaver.RemoveComponentFromSaveList(PlayerController.DataSerializationController);
            PlayerController.CurrentLocationManager.ManualDestroy();
            PlayerController.ManualDestroy();
        }
    }
}
