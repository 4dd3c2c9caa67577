/*
 * Lists kinds of construction piece, such as foundations, walls, roofs, stairs and ramps. None is
 * 0, so an unset value reads as None. Adding new members at the end keeps the numbers of the
 * existing members the same.
 */
namespace GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement.ConcreteItemBaseProperties
{
    public enum ConstructionObjectType
    {
        None,
        Foundation,
        Wall,
        WallWindow,
        WallDoor,
        Door,
        Ceiling,
        Stairs,
        FoundationRounded,
        FoundationFenceRounded,
        FoundationFence,
        RoofEdge,
        RoofCorner,
        RoofFlat,
        RoofCornerInner,
        StairsFoundation,
        StairsFoundationTriangle,
        WallHalf,
        ElevatorShaft,
        WallRounded,
        CeilingRounded,
        RoofRounded,
        GarageRamp,
        RoofTriangle
    }
}
