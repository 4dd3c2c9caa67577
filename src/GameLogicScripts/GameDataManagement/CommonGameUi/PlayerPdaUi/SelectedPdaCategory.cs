/*
 * Nested in UiPlayerPdaPanel, this lists the panel's categories. ItemsShop is the default value.
 */
namespace GameLogicScripts.GameDataManagement.CommonGameUi.PlayerPdaUi {
	public partial class UiPlayerPdaPanel {
	public enum SelectedPdaCategory
    {
        ItemsShop,
        InappShop,
        Settings,
        Property ,
        Work
    }
	}
}
