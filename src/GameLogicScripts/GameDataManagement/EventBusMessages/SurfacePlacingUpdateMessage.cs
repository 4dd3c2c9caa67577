/*
 * Carries a placed surface-placing item's controller and a SurfacePlacingeUpdateType as a bus
 * message on the SurfacePlacingUpdateEvents topic.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.SurfacePlacingItems;

namespace GameLogicScripts.GameDataManagement.EventBusMessages
{
    /// <summary>
    /// Published on SurfacePlacingUpdateEvents; the managers check MessageType and then cast to this class.
    /// </summary>
    public class SurfacePlacingUpdateMessage : BaseEventBusMessage
    {
        /// <summary>
        /// updateType.ToString() gives the member's name as the message type string, so the string
        /// and UpdateType always agree. Renaming an enum member changes what handlers must match.
        /// </summary>
        public SurfacePlacingUpdateMessage(SurfacePlacingItemPlacedController controller, SurfacePlacingeUpdateType updateType)
            : base(Topic.SurfacePlacingUpdateEvents, updateType.ToString())
        {
            SurfacePlacingItemPlacedController = controller;
            UpdateType = updateType;
        }

        public SurfacePlacingItemPlacedController SurfacePlacingItemPlacedController { get; private set; }
        public SurfacePlacingeUpdateType UpdateType { get; private set; }
    }
}
