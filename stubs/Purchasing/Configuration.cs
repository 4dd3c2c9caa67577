// Stands in for Unity IAP's (classic API) store configuration (UnityEngine.Purchasing.ConfigurationBuilder,
// StandardPurchasingModule, IDs, GooglePlay, AppleAppStore): collects the product definitions the
// game asks for. The stand-in store reads the Google Play id of each product as its store id.

namespace UnityEngine.Purchasing
{
    using System.Collections;
    using System.Collections.Generic;

    public class StandardPurchasingModule
    {
        private StandardPurchasingModule()
        {
        }

        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> Products = new List<ProductDefinition>();

        private ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            Products.Add(new ProductDefinition(id, storeIDs.ForStore(GooglePlay.Name) ?? id));
            return this;
        }
    }

    /// <summary>Store-specific product ids, keyed by store name.</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly Dictionary<string, string> _idsByStore = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores) _idsByStore[store] = id;
        }

        internal string ForStore(string store)
        {
            return _idsByStore.TryGetValue(store, out string id) ? id : null;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return _idsByStore.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public static class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }
}
