/*
 * Builds the in-game shop from a money-shop reference and registers its money items with Unity IAP
 * under Google Play and Apple App Store IDs. When the store reports a purchase, it credits the
 * bought balance of HardCurrency. Initialize must run first, because it fills the static ShopData
 * that InitializePurchasing and ProcessPurchase iterate. Store setup is asynchronous:
 * OnInitialized stores the controller and extension provider in static fields, then works out each
 * money item's regular amount and bonus figure from localized prices. Because the controller is
 * static, a later instance skips store setup but still rebuilds ShopData.
 */
namespace CoreScripts.DataManagement.GameUtilitiesManagement.ShopManagement
{
    using UnityEngine;
    using UnityEngine.Purchasing;
    using System.Collections.Generic;
    using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers;
    using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;
    using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;

    public class InAppPurchasesController : MonoBehaviour, IStoreListener
    {
        /// <summary>
        /// Static so that it outlives this component. Initialize checks it to avoid initializing
        /// the store twice.
        /// </summary>
        public static IStoreController UnityStoreController;
        private static IExtensionProvider _unityStoreExtensionProvider;
        public static ShopDataModel ShopData { get; private set; }
        private GameManager _gameManager;
        /// <summary>
        /// Per instance, so the price-based figures are computed at most once for each controller
        /// object.
        /// </summary>
        private bool _moneyItemsReady = false;

        public void Initialize()
        {
            _gameManager = GameManager.Instance;
            InitInGameShopData();
            if (UnityStoreController == null)
                InitializePurchasing();
        }

        /// <summary>
        /// The reference must hold both "slots" and "placed_products" objects, because the
        /// dictionary indexer throws on a missing key. Each call replaces ShopData with a new,
        /// empty model before filling it.
        /// </summary>
        public void InitInGameShopData()
        {
            ShopData = new ShopDataModel();

            string moneyShopRefString = ReferencesManager.Instance.GetReference(ReferencesNames.MoneyShop);
            
            var moneyShop = MyJsonHelper.ConvertToDictStringObject(new JSONObject(moneyShopRefString));
            var slots = MyJsonHelper.ConvertToDictStringObject(moneyShop["slots"]);
            foreach (var slot in slots)
            {
                ShopItemMoneyModel dataModel = new ShopItemMoneyModel(slot.Value);
                ShopData.MoneyItems.Add(dataModel);
            }

            var products = MyJsonHelper.ConvertToDictStringObject(moneyShop["placed_products"]);
            // Each placed_products key maps to an array of item ids. Every id is also looked up in
            // ItemBasePool and added to AllShopItems, so an id placed under two keys appears there
            // twice.
            foreach (var product in products)
            {
                ShopData.Items[product.Key] = new List<string>();
                foreach (var item in product.Value.list)
                {
                    ShopData.Items[product.Key].Add(item.str);
                    ItemBase itemData = ItemBasePool.Instance.GetItem(item.str);
                    ShopData.AllShopItems.Add(itemData);
                }
            }
        }

        public void InitializePurchasing()
        {
            if (IsInitialized())
            {
                return;
            }

            // Registers each money item under its InnerName, with separate store IDs for Google
            // Play and the Apple App Store. The same InnerName is later passed to WithID and
            // matched in ProcessPurchase.
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach (var moneyItem in ShopData.MoneyItems)
            {
                    builder.AddProduct(moneyItem.InnerName, moneyItem.ProductType,
                        new IDs {{moneyItem.GooglePlayId, GooglePlay.Name}, {moneyItem.AppStoreId, AppleAppStore.Name}});
            }

            // Returns before the store is ready. The result arrives later through OnInitialized or
            // OnInitializeFailed.
            UnityPurchasing.Initialize(this, builder);
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            UnityStoreController = controller;
            _unityStoreExtensionProvider = extensions;

            InitializeCurrencyDepensiveData();
        }

        /// <summary>
        /// Needs at least one money item and a ready controller. The first item is the price
        /// baseline. Example: the first item costs 0.99 for 100, another costs 4.95 for 600.
        /// percent = 5, hardNum = 500, so RegularAmount = 500 and PlusPercent = floor(600 / 500 *
        /// 100) = 120.
        /// </summary>
        public void InitializeCurrencyDepensiveData()
        {
            if (!_moneyItemsReady && UnityStoreController != null)
            {
                // calc mp percent for money items
                var firstItem = ShopData.MoneyItems[0];

                // localizedPrice is converted to float before the ratio is taken.
                float moneyItem0Cost = System.Convert.ToSingle(
                    UnityStoreController.products.WithID(firstItem.InnerName).metadata.localizedPrice
                );

                // first item as a base with no extra content (plusPercent = 0)
                firstItem.Amount = firstItem.MoneyToAdd.Value;
                firstItem.RegularAmount = firstItem.Amount;
                firstItem.PlusPercent = 0;

                foreach (var moneyItemData in ShopData.MoneyItems)
                {
                    if (moneyItemData != firstItem)
                    {
                        float moneyItemCost = System.Convert.ToSingle(
                            UnityStoreController.products.WithID(moneyItemData.InnerName).metadata.localizedPrice
                        );

                        float percent = moneyItemCost / moneyItem0Cost;
                        float hardNum = percent * firstItem.Amount;
                        int extraPercent = Mathf.FloorToInt(moneyItemData.MoneyToAdd.Value / hardNum * 100);


                        moneyItemData.Amount = moneyItemData.MoneyToAdd.Value;
                        moneyItemData.RegularAmount = (int) hardNum;
                        moneyItemData.PlusPercent = extraPercent;
                    }
                }

                _moneyItemsReady = true;
            }
        }

        public bool IsStoreControllerReady()
        {
            return (UnityStoreController != null);
        }

        private bool IsInitialized()
        {
            return IsStoreControllerReady() && (_unityStoreExtensionProvider != null);
        }

        /// <summary>
        /// Only starts the purchase. The outcome comes back through ProcessPurchase or
        /// OnPurchaseFailed.
        /// </summary>
        public void BuyConsumableByProductId(string productId)
        {
            if (IsInitialized())
            {
                Product product = UnityStoreController.products.WithID(productId);

                if ((product != null) && product.availableToPurchase)
                {
                    UnityStoreController.InitiatePurchase(product);
                }
                else
                {
                    Debug.LogError("Product ID is not found or is not available for purchase");
                }
            }
            else
            {
                Debug.LogError("Buy product failed - Store controller is not initialized");
            }
        }

        /// <summary>
        /// Matches the product id against each money item's InnerName with an ordinal,
        /// case-sensitive comparison. The first match credits MoneyToAdd to the bought balance and
        /// logs analytics. Returning Complete tells Unity IAP that the purchase is finished and
        /// need not be delivered again.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            foreach (var moneyItem in ShopData.MoneyItems)
            {
                if (string.Equals(args.purchasedProduct.definition.id, moneyItem.InnerName, System.StringComparison.Ordinal))
                {
                    AddCaps(moneyItem.MoneyToAdd.Value);
                    SendAnalyticsEventOnSuccessfullPurchase(args.purchasedProduct.definition.id);
                    
                    return PurchaseProcessingResult.Complete;
                }
            }

            Debug.LogError(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));

            // Complete anyway to prevent furtehr purchases issues
            return PurchaseProcessingResult.Complete;
        }

        /// <summary>
        /// Logs one Purchase event with the product's localized title and a label made of
        /// "Android_" plus the product id.
        /// </summary>
        private void SendAnalyticsEventOnSuccessfullPurchase(string itemId)
        {
            var product = UnityStoreController.products.WithID(itemId);
            _gameManager.DataManager.NetworkPart.Analytics.LogEvent(
                "Purchase",
                product.metadata.localizedTitle,
                "Android_" + itemId,
                1);
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            Debug.LogError(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
                product.definition.storeSpecificId, failureReason));
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.LogError("Store controller is not initialized. InitializationFailureReason:" + error);
        }

        public void RestorePurchases()
        {
            if (!IsInitialized())
            {
                Debug.LogError("RestorePurchases FAIL. Store controller not initialized.");
                return;
            }

            // Only iPhone and macOS players restore transactions. On other platforms the method
            // returns without doing anything. The callback only logs the result, because restored
            // purchases arrive through ProcessPurchase.
            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                var apple = _unityStoreExtensionProvider.GetExtension<IAppleExtensions>();
                apple.RestoreTransactions((result) =>
                {
                    Debug.Log("RestorePurchases continuing: " + result +
                              ". If no further messages, no purchases available to restore.");
                });
            }
        }

        /// <summary>
        /// Adds amount to the bought balance and counts it toward HardCurrency's save threshold.
        /// </summary>
        public void AddCaps(int amount)
        {
            HardCurrency.Instance.WritePurchaseMoney(HardCurrency.Instance.GetPurchaseMoneyAmount() + amount, amount);
        }
    }
}
