/*
 * Holds only HUD display enums: how much of the common HUD and the controls HUD to show, the
 * current tool, and the player controls mode. In three of the four enums Off is 0, so their
 * defaults mean off.
 */
namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerUi.PlayerHUD
{
    public enum CommonHudMode
    {
        Off,
        OptionsOnly,
        OptionsAndLog,
        Full
    }

    public enum ControlsHudMode
    {
        Off,
        Character
    }

    /// <summary>
    /// Hands is 0, so a default tool value means empty hands.
    /// </summary>
    public enum CurrentToolType
    {
        Hands,
        Mop,
        PaintRoller,
        SaleTerminal,
        PuttyKnife
    }

    public enum PlayerControlsMode
    {
        Off,
        EmptyHands,
        MeleeItem,
        ConstructionItem,
        InteriorPlacerItem
    }
}
