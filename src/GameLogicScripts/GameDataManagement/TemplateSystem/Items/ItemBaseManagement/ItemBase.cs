using System.Collections.Generic;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement.ConcreteItemBaseProperties;

namespace GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement
{
    /// <summary>
    /// One kind of item, shared by everything that holds it: the pool gives out one instance per
    /// name, so items compare by reference. Every property group exists; the groups an item's
    /// data lacks keep their defaults.
    /// </summary>
    public class ItemBase
    {
        /// <summary>
        /// "No item": named "ItemBaseNull", with default properties.
        /// </summary>
        public static readonly ItemBase ItemBaseNull = new ItemBase("ItemBaseNull", new JSONObject());

        /// <summary>
        /// Names[0] is the item's id, the name saves and references use.
        /// </summary>
        public readonly List<string> Names;

        public readonly ItemPropertiesBase BaseProperties;
        public readonly ItemPropertiesPrefabs PrefabsProperties;
        public readonly ItemPropertiesSurface SurfaceProperties;
        public readonly ItemPropertiesHandyTools HandyToolsProperties;
        public readonly ItemPropertiesPlacer PlacerProperties;

        /// <summary>
        /// Reads one entry of Items.json: the groups "base", "prefabs", "surface", "handy_tools"
        /// and "placer".
        /// </summary>
        public ItemBase(string name, JSONObject data)
        {
            Names = new List<string> { name };
            BaseProperties = new ItemPropertiesBase(data["base"]);
            PrefabsProperties = new ItemPropertiesPrefabs(data["prefabs"]);
            SurfaceProperties = new ItemPropertiesSurface(data["surface"]);
            HandyToolsProperties = new ItemPropertiesHandyTools(data["handy_tools"]);
            PlacerProperties = new ItemPropertiesPlacer(data["placer"]);
        }

        /// <summary>
        /// The property group of type T, or null when the item has none of that type.
        /// </summary>
        public T GetItemProperty<T>() where T : class
        {
            object[] properties = { BaseProperties, PrefabsProperties, SurfaceProperties, HandyToolsProperties, PlacerProperties };
            foreach (var property in properties)
            {
                if (property is T found)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
