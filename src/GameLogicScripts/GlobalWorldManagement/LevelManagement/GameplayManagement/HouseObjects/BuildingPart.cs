/*
 * The three parts of a building surface: wall, ceiling and floor.
 */
namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.HouseObjects
{
    public enum BuildingPart
    {
        Wall,
        Ceiling,
        Floor
    }
}
