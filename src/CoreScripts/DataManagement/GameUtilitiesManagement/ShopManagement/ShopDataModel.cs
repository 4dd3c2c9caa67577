/*
 * Holds shop catalog data: item names grouped by category, the full list of item objects and the
 * real-money currency packs, each pack built from one JSON object.
 */
using System.Collections.Generic;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;
using UnityEngine;
using UnityEngine.Purchasing;
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions;

namespace CoreScripts.DataManagement.GameUtilitiesManagement.ShopManagement
{
    public class ShopDataModel
    {
        /// <summary>
        /// Maps a category key to item names. The items list adapter keeps an item in a category
        /// when the item's first name is in that category's list.
        /// </summary>
        public Dictionary<string, List<string>> Items = new Dictionary<string, List<string>>();

        public List<ItemBase> AllShopItems = new List<ItemBase>();

        public List<ShopItemMoneyModel> MoneyItems = new List<ShopItemMoneyModel>();
    }

    public class ShopItemMoneyModel
    {
        #region SavedFields

        public string InnerName;
        public string LocalizedName;
        public ProductType ProductType;
        public string GooglePlayId;
        public string AppStoreId;
        public string AmazoneId;
        public float DefaultPriceTag;

        public string IconGoogle;
        public string IconAppStore;
        public string Tag;
        /// <summary>
        /// PlusPercent, RegularAmount and Amount are not read by the constructor and start at zero.
        /// </summary>
        public int PlusPercent;

        public int RegularAmount;
        public int Amount;

        public LockedInt MoneyToAdd = new LockedInt();

        #endregion

        public ShopItemMoneyModel(JSONObject json)
        {
            InnerName = json["inner_name"].str;
            LocalizedName = json["localized_name"].str;
            // Only the exact string "consumable" gives a consumable product. Any other value,
            // including a different letter case, gives non-consumable.
            if (json["product_type"].str == "consumable")
                ProductType = ProductType.Consumable;
            else 
                ProductType = ProductType.NonConsumable;
            GooglePlayId = json["google_play_id"].str;
            AppStoreId = json["app_store_id"].str;
            AmazoneId = json["amazone_id"].str;
            IconGoogle = json["icon_google"].str;
            IconAppStore = json["icon_app_store"].str;
            Tag = json["tag"].str;
            DefaultPriceTag = json["default_price_tag"].n;
            // The cast truncates the JSON number toward zero, so 12.9 gives 12.
            MoneyToAdd.Value = (int) json["money_to_add"].n;
        }
    }
}
