// Stands in for Unity IAP's (classic API) product types (UnityEngine.Purchasing.Product,
// ProductDefinition, ProductMetadata, ProductCollection, PurchaseEventArgs): hold what the stand-in
// store knows of a product.

namespace UnityEngine.Purchasing
{
    using System.Collections.Generic;
    using System.Linq;

    public class ProductDefinition
    {
        internal ProductDefinition(string id, string storeSpecificId)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
        }

        public string id { get; }

        public string storeSpecificId { get; }
    }

    public class ProductMetadata
    {
        internal ProductMetadata(decimal localizedPrice, string localizedPriceString, string localizedTitle)
        {
            this.localizedPrice = localizedPrice;
            this.localizedPriceString = localizedPriceString;
            this.localizedTitle = localizedTitle;
        }

        public decimal localizedPrice { get; }

        public string localizedPriceString { get; }

        public string localizedTitle { get; }

        /// <summary>The stand-in store prices everything in US dollars.</summary>
        public string isoCurrencyCode => "USD";
    }

    public class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata, bool availableToPurchase)
        {
            this.definition = definition;
            this.metadata = metadata;
            this.availableToPurchase = availableToPurchase;
        }

        public ProductDefinition definition { get; }

        public ProductMetadata metadata { get; }

        public bool availableToPurchase { get; }
    }

    public class ProductCollection
    {
        private readonly List<Product> _products;

        internal ProductCollection(List<Product> products)
        {
            _products = products;
        }

        /// <summary>The product with this id or store-specific id, or null.</summary>
        public Product WithID(string id)
        {
            // This falls back to the store-specific id, unlike Unity IAP, whose WithID matches
            // only the product id.
            return _products.FirstOrDefault(p => p.definition.id == id)
                ?? _products.FirstOrDefault(p => p.definition.storeSpecificId == id);
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; }
    }
}
