/*
 * Has the placed, removed and moved kinds of the other update enums, plus a fourth kind, Updated.
 */
namespace GameLogicScripts.GameDataManagement.EventBusMessages
{
    public enum SurfacePlacingeUpdateType
    {
        Placed,
        Removed,
        Moved,
        Updated
    }
}
