/*
 * Kinds of wall furniture change: placed, removed or moved. Placed is the default value.
 */
using UnityEngine;

namespace GameLogicScripts.GameDataManagement.EventBusMessages
{
    public enum WallFurnitureUpdateType
    {
        Placed,
        Removed,
        Moved
    }
}
