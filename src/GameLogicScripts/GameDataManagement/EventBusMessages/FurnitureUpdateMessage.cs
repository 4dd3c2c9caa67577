/*
 * Carries a placed furniture controller and what happened to it as a message on the
 * FurnitureUpdateEvents topic.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.FurnitureItems;

namespace GameLogicScripts.GameDataManagement.EventBusMessages
{
    /// <summary>
    /// Published on FurnitureUpdateEvents; the managers check MessageType and then cast to this class.
    /// </summary>
    public class FurnitureUpdateMessage : BaseEventBusMessage
    {
        /// <summary>
        /// The enum member's name becomes the message type string, so handlers that match on it and
        /// handlers that read UpdateType see the same value.
        /// </summary>
        public FurnitureUpdateMessage(FurnitureItemPlacedController controller, FurnitureUpdateType updateType)
            : base(Topic.FurnitureUpdateEvents, updateType.ToString())
        {
            FurnitureController = controller;
            UpdateType = updateType;
        }

        public FurnitureItemPlacedController FurnitureController { get; private set; }
        public FurnitureUpdateType UpdateType { get; private set; }
    }
}
