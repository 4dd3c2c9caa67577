using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;

namespace GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement.ConcreteItemBaseProperties
{
    /// <summary>
    /// A door or window: the InteriorPlacer.PlacerType it fits ("single_door", "small_window",
    /// "window", "double_door"). Read from an item's "placer" object; Initialized only when the
    /// item has one.
    /// </summary>
    public class ItemPropertiesPlacer
    {
        public readonly bool Initialized;
        public readonly string PlacerType;

        public ItemPropertiesPlacer(JSONObject data)
        {
            Initialized = data != null;
            PlacerType = (data ?? new JSONObject()).GetStringField("placer_type");
        }
    }
}
