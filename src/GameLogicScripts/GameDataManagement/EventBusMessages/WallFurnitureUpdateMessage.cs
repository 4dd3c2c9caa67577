/*
 * Carries a placed wall furniture controller and its update type as a bus message on the
 * WallFurnitureUpdateEvents topic.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.WallFurnitureItems;

namespace GameLogicScripts.GameDataManagement.EventBusMessages
{
    /// <summary>
    /// Published on WallFurnitureUpdateEvents; the managers check MessageType and then cast to this class.
    /// </summary>
    public class WallFurnitureUpdateMessage : BaseEventBusMessage
    {
        /// <summary>
        /// The message type is the name of the updateType member, so renaming a member changes the
        /// string handlers match. UpdateType keeps the typed value.
        /// </summary>
        public WallFurnitureUpdateMessage(WallFurnitureItemPlacedController controller, WallFurnitureUpdateType updateType)
            : base(Topic.WallFurnitureUpdateEvents, updateType.ToString())
        {
            WallFurnitureController = controller;
            UpdateType = updateType;
        }

        public WallFurnitureItemPlacedController WallFurnitureController { get; private set; }
        public WallFurnitureUpdateType UpdateType { get; private set; }
    }
}
