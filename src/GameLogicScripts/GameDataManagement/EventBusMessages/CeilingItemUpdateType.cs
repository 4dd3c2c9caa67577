/*
 * Kinds of ceiling item change: placed, removed or moved. Placed is the default value.
 */
namespace GameLogicScripts.GameDataManagement.EventBusMessages
{
    public enum CeilingItemUpdateType
    {
        Placed,
        Removed,
        Moved
    }
}
