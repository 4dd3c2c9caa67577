/*
 * Fills one real-money currency pack slot in the shop from a ShopItemMoneyModel and sends a
 * purchase request when its buy collider is clicked. Initialize sets the icon, name and amount,
 * and hides the profit widgets. It then writes a price taken from the store when the store
 * controller exists, or from the model's default otherwise.
 */
using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.WidgetsUi;
using GameLogicScripts.GameDataManagement.CommonGameUi.UiHelpScripts;
using CoreScripts.DataManagement.GameUtilitiesManagement.ShopManagement;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement.ConcreteItemBaseProperties;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemHolderManagement;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers;
using UnityEngine;
using UnityEngine.Purchasing;

namespace CoreScripts.DataManagement.GameUtilitiesManagement.ShopManagement.ShopUi
{
    public class ShopInappSlotView : MonoBehaviour
    {

        #region Fields
        
        [SerializeField] private UISprite _icon;
        [SerializeField] private UISprite _moneyIcon;
        [SerializeField] private UILabel _nameLabel;
        [SerializeField] private UILabel _amountLabel;

        [SerializeField] private UiShopDiscountTabWidgetView _discountWidgetView;

        [SerializeField] private GameObject _buyColliderGo;

        [SerializeField] private GameObject _regularAmountObject;

        [SerializeField] private UILabel _regularAmountLabel;

        [SerializeField] private GameObject _tagObject;

        [SerializeField] private UILabel _tagLabel;

        [SerializeField]
        private GameLogicScripts.GameDataManagement.CommonGameUi.UiHelpScripts.ButtonController _buyButton;

        private ShopItemMoneyModel _itemModel;

        #endregion

        public void Initialize(ShopItemMoneyModel shopItem)
        {
            _itemModel = shopItem;
            
            // Heights are read before the sprite names change, so both icons can be resized back
            // to their original height.
            int iconHeight = _icon.height;
            int moneyHeight = _moneyIcon.height;
            _icon.spriteName = _itemModel.IconGoogle;
            _moneyIcon.spriteName = "dollar_icon_flat";
            // The money icon is tinted full red, 0.85 green and no blue.
            _moneyIcon.color = new Color(1f, 0.85f, 0f);
            
            GameHelper.SetSpriteSizeByHeight(_icon, iconHeight, iconHeight);
            GameHelper.SetSpriteSizeByHeight(_moneyIcon, moneyHeight, moneyHeight);

            _nameLabel.text =  Localization.Get(_itemModel.LocalizedName).ToUpper();
            _amountLabel.text = _itemModel.Amount.ToString();

            _discountWidgetView.Initialize();
            
            InitializeProfitFields();
            
            SetPrice();
            
            // The handler is added to the click listener, not swapped in. Run Initialize once per
            // slot, or each click calls BuyClicked more than once.
            UIEventListener.Get(_buyColliderGo).onClick += BuyClicked;
        }

        /// <summary>
        /// Hides the regular amount, the discount tab and the tag, so the model's PlusPercent,
        /// RegularAmount and Tag are not shown.
        /// </summary>
        private void InitializeProfitFields()
        {
            _regularAmountObject.SetActive(false);
            _discountWidgetView.Disable(false);
            _tagObject.SetActive(false);
        }

        private void SetPrice()
        {
            if (InAppPurchasesController.UnityStoreController != null)
            {
                // The product is looked up by InnerName, so that name must match a product id
                // registered with the store.
                Product product = InAppPurchasesController.UnityStoreController.products.WithID(_itemModel.InnerName);
                // Store price text plus the ISO code, joined by a space: a localized "$0.99"
                // becomes "$0.99 USD".
                _buyButton.Label.text = product.metadata.localizedPriceString + " " + product.metadata.isoCurrencyCode;
            }
            else
            {
                // Fallback with no space: a DefaultPriceTag of 0.99 shows "0.99USD".
                _buyButton.Label.text = _itemModel.DefaultPriceTag + "USD";
            }
        }

        public void BuyClicked(GameObject go)
        {
            // Goes through the shop manager on GameManager rather than the static controller used
            // for prices. The product id is again InnerName.
            GameManager.Instance.DataManager.ShopManager.InAppPurchasesController.BuyConsumableByProductId(_itemModel.InnerName);
        }
    }
}
