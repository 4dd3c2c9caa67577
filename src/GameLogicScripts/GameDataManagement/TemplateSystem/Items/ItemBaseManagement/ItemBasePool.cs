using System.Collections.Generic;
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;
using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers;

namespace GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement
{
    /// <summary>
    /// Every item of Items.json ({"&lt;name&gt;": {item groups}, ...}), one shared instance per
    /// name. Built by DataManager after the references are loaded.
    /// </summary>
    public class ItemBasePool
    {
        private readonly Dictionary<string, ItemBase> _items = new Dictionary<string, ItemBase>();

        public static ItemBasePool Instance { get; private set; }

        public ItemBasePool(ReferencesManager referencesManager)
        {
            var itemsData = MyJsonHelper.ConvertToDictStringObject(
                new JSONObject(referencesManager.GetReference(ReferencesNames.Items)));
            foreach (var itemData in itemsData)
            {
                _items[itemData.Key] = new ItemBase(itemData.Key, itemData.Value);
            }
            _items[ItemBase.ItemBaseNull.Names[0]] = ItemBase.ItemBaseNull;
            Instance = this;
        }

        /// <summary>
        /// An unknown or empty name gives ItemBaseNull; callers check for it.
        /// </summary>
        public ItemBase GetItem(string name)
        {
            return name != null && _items.TryGetValue(name, out var item) ? item : ItemBase.ItemBaseNull;
        }
    }
}
