/*
 * Names the reference data sets, such as paths, items and houses. Paths is 0, so it is the default
 * value of this enum.
 */
namespace CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers
{
    public enum ReferencesNames
    {
        Paths,
        MoneyShop,
        GameSettingsPresets,
        ScenesData,
        SpritesData,
        Items,
        StartGameConfiguration,
        HousesData,
        WorkQuestsData,
        GameLocationsData,
        GameColorSchemes
    }
}
