/*
 * Contract for list entries that expose their Transform, which is the only member required.
 */
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.WorkManagement.WorkUi
{
    public interface ISwappingListItem
    {
        Transform GetTransform();
    }
}
