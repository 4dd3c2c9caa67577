/*
 * States a surface can be in, from Brick through Putty and Paint to coverings such as Tile,
 * Laminat and Carpet.
 */
namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.HouseObjects
{
    public enum  SurfaceState
    {
        Brick,
        WithHoles,
        Putty,
        Wallpaper,
        Paint,
        Tile,
        Laminat,
        Carpet
    }
}
