/*
 * Shop panel for real-money currency packs and the watch-ad button. OnInitialize stores the shop
 * manager before building slots. It creates one slot per money item only when the store controller
 * reports ready, then lays the slots out on the grid. The ad button is shown or hidden by a remote
 * setting, and clicking it asks the shop manager's ad player to play an ad.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.ShopManagement;
using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers;
using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.ButtonsUi;
using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.WidgetsUi;
using UnityEngine;

namespace CoreScripts.DataManagement.GameUtilitiesManagement.ShopManagement.ShopUi
{
    public class UiInappShopView : UiBaseWidgetView, IUiButtonLinkedView
    {
        #region Fields

        [SerializeField] private UiButtonController _watchAdButton;
        [SerializeField] private UIGrid _inappSlotsGrid;

        private ShopManager _shopManager;
        
        #endregion

        #region UiBaseMethods

        protected override void OnInitialize()
        {
            // Registers this view as the button's listener, so ButtonClicked receives its clicks.
            _watchAdButton.Initialize(this);
            _shopManager = GameManager.Instance.DataManager.ShopManager;
            CreateInappSlots();
            AdButtonInitialize();
        }

        #endregion


        #region UserMethods

        private void AdButtonInitialize()
        {
            // Unity RemoteSettings gives false for a missing key, so without the key the button is
            // hidden.
            bool showAdButton = RemoteSettings.GetBool("EnableAdMob");
            if (showAdButton)
            {
                _watchAdButton.gameObject.SetActive(true);
            }
            else
            {
                _watchAdButton.gameObject.SetActive(false);
            }
        }
        
        private void CreateInappSlots()
        {
            // If the store is not ready, no slots are created, and nothing in this view retries
            // later.
            if(_shopManager.InAppPurchasesController.IsStoreControllerReady())
            {
                var moneyItemsCount = InAppPurchasesController.ShopData.MoneyItems.Count;
                for (int i = 0; i < moneyItemsCount; i++)
                {
                    CreateInAppSlotView(i);
                }
                _inappSlotsGrid.Reposition();
            }
        }

        private void CreateInAppSlotView(int itemIndex)
        {
            var moneyItems = InAppPurchasesController.ShopData.MoneyItems;
            var newItemGo = AssetResourcesManager.AddChildFromReference(_inappSlotsGrid.gameObject, "ShopInappSlot");
            // Slots are named by index: slot_0, slot_1 and so on.
            newItemGo.name = "slot_" + itemIndex;

            var inAppShopSlotView = newItemGo.GetComponent<ShopInappSlotView>();
            inAppShopSlotView.Initialize(moneyItems[itemIndex]);
        }
        
        public void ButtonClicked(UiButtonController button)
        {
            if (button == _watchAdButton)
            {
                // PlayAd ignores taps while an attempt is already in progress.
                _shopManager.AdPlayer.PlayAd();
            }
        }

        /// <summary>
        /// Required by IUiButtonLinkedView; the press state is not used.
        /// </summary>
        public void ButtonPressed(UiButtonController button, bool pressed)
        {
        }

        #endregion
    }
}
