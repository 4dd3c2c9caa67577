/*
 * Empty component whose attributes make Unity add a TileSurfaceBaker beside it and run it in edit
 * mode.
 */
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.HouseObjects.SurfaceManagement
{
    [RequireComponent(typeof(TileSurfaceBaker))]
    [ExecuteInEditMode]
    public class TileGridDrawer : MonoBehaviour
    {
    }
}
