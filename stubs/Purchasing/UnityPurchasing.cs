// Stands in for Unity IAP's (classic API) entry point (UnityEngine.Purchasing.UnityPurchasing) and
// the store behind it. The store answers unpaid: Initialize succeeds with the products the game
// defines, priced from the store's own catalogue below, but no payment is ever taken, so every
// purchase the game starts fails with PaymentDeclined. Only StandInStore, called by a test,
// completes a purchase.

namespace UnityEngine.Purchasing
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    public static class UnityPurchasing
    {
        /// <summary>The store's side of the catalogue: price in USD by store product id.</summary>
        private static readonly Dictionary<string, decimal> PricesUsd = new Dictionary<string, decimal>
        {
            { "money_pack_1", 0.99m },
            { "money_pack_2", 4.99m },
            { "money_pack_3", 9.99m },
        };

        /// <summary>Products the store does not list stay unavailable.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var products = builder.Products.Select(definition =>
            {
                bool listed = PricesUsd.TryGetValue(definition.storeSpecificId, out decimal price);
                return new Product(definition,
                    new ProductMetadata(price, listed ? "$" + price.ToString(CultureInfo.InvariantCulture) : "", definition.id), listed);
            }).ToList();
            var controller = new StandInStoreController(listener, new ProductCollection(products));
            StandInStore.Current = controller;
            listener.OnInitialized(controller, controller);
        }
    }

    /// <summary>
    /// Stand-in only, for tests: nothing in the game or the host calls it. Completes purchases as if
    /// paid.
    /// </summary>
    public static class StandInStore
    {
        internal static StandInStoreController Current;

        /// <summary>Hands the initialized listener a paid purchase of this product.</summary>
        public static PurchaseProcessingResult CompletePurchase(string productId)
        {
            if (Current == null) throw new InvalidOperationException("The stand-in store was not initialized.");
            Product product = Current.products.WithID(productId)
                ?? throw new ArgumentException("Unknown product: " + productId, nameof(productId));
            return Current.Listener.ProcessPurchase(new PurchaseEventArgs(product));
        }
    }

    internal sealed class StandInStoreController : IStoreController, IExtensionProvider, IAppleExtensions
    {
        internal readonly IStoreListener Listener;

        public StandInStoreController(IStoreListener listener, ProductCollection products)
        {
            Listener = listener;
            this.products = products;
        }

        public ProductCollection products { get; }

        /// <summary>No payment is ever taken: every purchase is declined.</summary>
        public void InitiatePurchase(Product product)
        {
            Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }

        public T GetExtension<T>()
        {
            return this is T extension ? extension : default;
        }

        /// <summary>Nothing was ever paid, so the restore finishes with nothing to replay.</summary>
        public void RestoreTransactions(Action<bool> callback)
        {
            callback(true);
        }
    }
}
