namespace GameLogicScripts.GameDataManagement.CommonGameUi.PlayerPdaUi {
	/// <summary>
	/// ItemsShop is 0, so it is the default category value.
	/// </summary>
	public enum SelectedPdaCategory
    {
        ItemsShop,
        InappShop,
        Settings,
        Property ,
        Work
    }
}
