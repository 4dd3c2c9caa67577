/*
 * Layout direction for UI arrangement. Horizontal is 0, so it is the default.
 */
namespace GameLogicScripts.GameDataManagement.CommonGameUi.UiHelpScripts
{
    public enum ArrangementType
    {
        Horizontal,
        Vertical
    }
}
