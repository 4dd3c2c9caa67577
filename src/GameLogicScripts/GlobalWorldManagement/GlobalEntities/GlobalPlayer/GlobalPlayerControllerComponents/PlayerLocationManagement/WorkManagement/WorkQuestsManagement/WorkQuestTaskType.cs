/*
 * Kinds of task in a work quest: removing garbage or dirt, changing a room surface item, or
 * placing an item.
 */
namespace GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.WorkManagement.WorkQuestsManagement
{
    public enum WorkQuestTaskType
    {
        RemoveGarbage,
        RemoveDirt,
        ChangeRoomSurfaceItem,
        PlaceItem
    }
}
