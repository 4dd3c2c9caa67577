using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;

namespace GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement.ConcreteItemBaseProperties
{
    /// <summary>
    /// Prefab names (keys of Paths.json "prefabs") of the placed item, of its placement template
    /// and of the tool held in hands. Read from an item's "prefabs" object.
    /// </summary>
    public class ItemPropertiesPrefabs
    {
        public readonly string Prefab;
        public readonly string TemplatePrefab;
        public readonly string InHandPrefab;

        public ItemPropertiesPrefabs(JSONObject data)
        {
            data = data ?? new JSONObject();
            Prefab = data.GetStringField("prefab");
            TemplatePrefab = data.GetStringField("template_prefab");
            InHandPrefab = data.GetStringField("in_hand_prefab");
        }
    }
}
