using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;

namespace GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement.ConcreteItemBaseProperties
{
    /// <summary>
    /// A tool's strength: the speed factor it passes to StartInteract (the paint roller reads it
    /// as its strokes per load). Read from an item's "handy_tools" object.
    /// </summary>
    public class ItemPropertiesHandyTools
    {
        public readonly float InteractionCoefficient;

        public ItemPropertiesHandyTools(JSONObject data)
        {
            InteractionCoefficient = (data ?? new JSONObject()).GetFloatField("interaction_coefficient", 1f);
        }
    }
}
