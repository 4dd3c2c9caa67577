/*
 * Two kinds of work dialog. Ok is 0, so it is the default value.
 */
namespace GameLogicScripts.GameDataManagement.CommonGameUi.PlayerPdaUi
{
    public enum WorkInteractionDialogType
    {
        Ok,
        MoneyRequirement
    }
}
