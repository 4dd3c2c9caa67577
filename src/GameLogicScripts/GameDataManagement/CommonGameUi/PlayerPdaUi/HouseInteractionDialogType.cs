/*
 * Chooses which actions a house dialog offers: none, go, go or sell, or buy.
 */
namespace GameLogicScripts.GameDataManagement.CommonGameUi.PlayerPdaUi
{
    public enum HouseInteractionDialogType
    {
        Empty,
        OnlyGo,
        GoOrSell,
        OnlyBuy
    }
}
