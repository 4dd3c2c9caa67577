/*
 * The player's global-world object builds its inventory, save/load and location-tracking
 * components on construction. It routes the base class's update and destroy hooks to them.
 */
using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.DataSerializationManagement;
using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.InventoryManagement;
using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement;

namespace GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer
{
    public class GlobalPlayerController : GlobalObjectController
    {
        public GlobalPlayerController(GlobalWorldController globalWorldController) : base(globalWorldController)
        {
            InventoryController = new PlayerInventoryController();
            // Receives this player and later reads its inventory and pose when saving; its
            // constructor also adds it to the save system's component list.
            DataSerializationController = new PlayerDataSerializationController(this);
            CurrentLocationManager = new PlayerCurrentLocationManager(this);
        }

        public PlayerDataSerializationController DataSerializationController { get; private set; }
        public PlayerCurrentLocationManager CurrentLocationManager { get; private set; }

        public PlayerInventoryController InventoryController { get; protected set; }

        protected override void OnManualUpdate(float deltaTime)
        {
            // Only the location manager gets per-frame updates; the inventory is touched again
            // only on destroy.
            CurrentLocationManager.ManualUpdate(deltaTime);
        }

        protected override void OnManualDestroy()
        {
            InventoryController.ManualDestroy();
        }
    }
}
