using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions;
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;

namespace GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement.ConcreteItemBaseProperties
{
    /// <summary>
    /// What every item has: its shop look and price, its comfort value, the hands controller that
    /// holds it and how many fit in one inventory slot. Read from an item's "base" object.
    /// </summary>
    public class ItemPropertiesBase
    {
        public readonly string Icon;
        public readonly string LocalizedName;
        public readonly LockedInt ShopPrice = new LockedInt();
        public readonly float ComfortCoefficient;
        /// <summary>
        /// The key of the item controller in PlayerEquipmentViewController, e.g.
        /// "furniture_item_controller".
        /// </summary>
        public readonly string ItemControllerType;
        public readonly int MaxInSlot;

        public ItemPropertiesBase(JSONObject data)
        {
            data = data ?? new JSONObject();
            Icon = data.GetStringField("icon");
            LocalizedName = data.GetStringField("localized_name");
            ShopPrice.Value = data.GetIntField("shop_price");
            ComfortCoefficient = data.GetFloatField("comfort_coefficient");
            ItemControllerType = data.GetStringField("item_controller_type");
            MaxInSlot = data.GetIntField("max_in_slot", 1);
        }
    }
}
