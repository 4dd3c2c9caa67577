/*
 * Slot view for one item in the items shop list. Init runs when the list creates the slot, and
 * SetItem refills it each time the slot is bound to another item. A click on the slot's own object
 * is passed to OnSlotBuyClicked with the slot itself.
 */
using GameLogicScripts.GameDataManagement.CommonGameUi.UiHelpScripts;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement.ConcreteItemBaseProperties;
using UnityEngine;

namespace CoreScripts.DataManagement.GameUtilitiesManagement.ShopManagement.ShopUi
{
    public class ShopSlotView : MonoBehaviour
    {
        public UISprite IconSprite;
        public UILabel NameLabel;
        public UILabel PriceLabel;
        public UISprite MoneyIcon;

        /// <summary>
        /// Subscribed by the list adapter. With no subscriber, a click does nothing.
        /// </summary>
        public System.Action<ShopSlotView> OnSlotBuyClicked;
        
        public void Init()
        {
            int moneyHeight = MoneyIcon.height;
            MoneyIcon.spriteName = "dollar_icon_flat";
            GameHelper.SetSpriteSizeByHeight(MoneyIcon, moneyHeight, moneyHeight);
            UIEventListener.Get(this.gameObject).onClick += BuyClicked; 
        }

        public void SetItem(ItemBase item)
        {
            SlotItem = item;
            InitItemInfo();
        }
        
        private void InitItemInfo()
        {
            // Icon, name and price all come from the item's ItemPropertiesBase, and the icon is
            // always sized to 150.
            var item = SlotItem.GetItemProperty<ItemPropertiesBase>();
            GameHelper.SetSprite(IconSprite, item.Icon);
            GameHelper.SetSpriteSizeByHeight(IconSprite, 150, 150);
            var nameText = Localization.Get(item.LocalizedName).ToUpper();
            NameLabel.text = nameText;
            PriceLabel.text = item.ShopPrice.Value.ToString();
        }

        public ItemBase SlotItem { get; protected set; }

        public void BuyClicked(GameObject go)
        {
            if(OnSlotBuyClicked != null)
                OnSlotBuyClicked(this);
        }
    }
}
