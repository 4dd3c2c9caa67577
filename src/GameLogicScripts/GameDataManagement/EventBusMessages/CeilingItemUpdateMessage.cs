/*
 * Wraps a placed ceiling item's controller and an update type into a bus message on the
 * CeilingItemUpdateEvents topic.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.CeilingItems;

namespace GameLogicScripts.GameDataManagement.EventBusMessages
{
    /// <summary>
    /// Published on CeilingItemUpdateEvents; the managers check MessageType and then cast to this class.
    /// </summary>
    public class CeilingItemUpdateMessage : BaseEventBusMessage
    {
        /// <summary>
        /// The message type string is updateType.ToString(), the enum member's name. Renaming a
        /// member therefore changes the string that handlers compare against.
        /// </summary>
        public CeilingItemUpdateMessage(CeilingItemPlacedController controller, CeilingItemUpdateType updateType)
            : base(Topic.CeilingItemUpdateEvents, updateType.ToString())
        {
            CeilingItemPlacedController = controller;
            UpdateType = updateType;
        }

        public CeilingItemPlacedController CeilingItemPlacedController { get; private set; }
        public CeilingItemUpdateType UpdateType { get; private set; }
    }
}
