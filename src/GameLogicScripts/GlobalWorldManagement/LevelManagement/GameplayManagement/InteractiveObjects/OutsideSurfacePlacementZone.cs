/*
 * Declares no members, so it is only a component type that can be attached to GameObjects.
 */
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects
    .SurfacePlacingItems
{
    public class OutsideSurfacePlacementZone : MonoBehaviour
    {
    }
}
