// Stands in for Unity IAP's (classic API) entry point (UnityEngine.Purchasing.UnityPurchasing) and
// the store behind it. The store answers unpaid: Initialize reports it unavailable, so nothing can
// be bought, and a purchase that is started fails. Only StandInStore, called by a test, changes that.

namespace UnityEngine.Purchasing
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var configured = StandInStore.TakeConfiguredProducts();
            if (configured == null)
            {
                listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable);
                return;
            }

            var products = builder.Products.Select(definition =>
            {
                bool known = configured.TryGetValue(definition.id, out var price);
                return new Product(definition,
                    new ProductMetadata(price.price, known ? price.priceString : "", definition.id), known);
            }).ToList();
            var controller = new StandInStoreController(listener, new ProductCollection(products));
            StandInStore.Current = controller;
            listener.OnInitialized(controller, controller);
        }
    }

    /// <summary>
    /// Stand-in only, for tests: nothing in the game or the host calls it. Opens the stand-in store
    /// for the next <see cref="UnityPurchasing.Initialize"/> and completes purchases as if paid.
    /// </summary>
    public static class StandInStore
    {
        private static Dictionary<string, (decimal price, string priceString)> _configured;

        internal static StandInStoreController Current;

        /// <summary>
        /// The next UnityPurchasing.Initialize succeeds, with these products available (the other
        /// products the game adds stay unavailable).
        /// </summary>
        public static void ConfigureProducts(params (string id, decimal price, string priceString)[] products)
        {
            _configured = products.ToDictionary(p => p.id, p => (p.price, p.priceString));
        }

        /// <summary>Hands the initialized listener a paid purchase of this product.</summary>
        public static PurchaseProcessingResult CompletePurchase(string productId)
        {
            if (Current == null) throw new InvalidOperationException("The stand-in store was not initialized.");
            Product product = Current.products.WithID(productId)
                ?? throw new ArgumentException("Unknown product: " + productId, nameof(productId));
            return Current.Listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        internal static Dictionary<string, (decimal price, string priceString)> TakeConfiguredProducts()
        {
            var configured = _configured;
            _configured = null;
            return configured;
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

        /// <summary>No payment can be taken: every purchase fails.</summary>
        public void InitiatePurchase(Product product)
        {
            Listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable);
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
