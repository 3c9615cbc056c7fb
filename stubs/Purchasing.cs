// Stand-in for the Unity purchasing module (UnityEngine.Purchasing), a billing service that is not
// rebuilt: it builds the products from Resources/IAPProductCatalog.json and answers unpaid. Only a
// test's own call (ApproveNextPurchaseForTest) makes the next purchase succeed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }
    public enum FakeStoreUIMode { Default, StandardUser }
    public enum InitializationFailureReason { PurchasingUnavailable }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PaymentDeclined }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
    public interface IStoreConfiguration { }
    public interface IGooglePlayConfiguration : IStoreConfiguration { void SetPublicKey(string key); }

    public sealed class StandardPurchasingModule
    {
        public FakeStoreUIMode useFakeStoreUIMode { get; set; }
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public sealed class IDs
    {
        internal Dictionary<string, string> m_Ids = new Dictionary<string, string>();
        public void Add(string id, string store) { m_Ids[store] = id; }
    }

    public sealed class ConfigurationBuilder : IGooglePlayConfiguration
    {
        internal List<Product> m_Products = new List<Product>();
        internal string m_PublicKey;

        /// <summary>
        /// The module is ignored here, and Configure below only casts this builder, so asking for
        /// any configuration type except IGooglePlayConfiguration throws InvalidCastException;
        /// Unity gets the store's configuration from the module.
        /// </summary>
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }
        public T Configure<T>() where T : IStoreConfiguration { return (T)(object)this; }
        public void SetPublicKey(string key) { m_PublicKey = key; }
        public ConfigurationBuilder AddProduct(string id, ProductType type) { return AddProduct(id, type, new IDs()); }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // The store IDs are ignored, and the price is read from the catalog file on every
            // call, 0 for an id it lacks; in Unity the localized price comes from the store.
            var item = ProductCatalog.LoadDefaultCatalog().allProducts.FirstOrDefault(p => p.id == id);
            m_Products.Add(new Product(new ProductDefinition(id, type), item == null ? 0m : item.price));
            return this;
        }
    }

    public sealed class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
        public string id { get; }
        public ProductType type { get; }
    }

    public sealed class ProductMetadata
    {
        public decimal localizedPrice { get; internal set; }
    }

    public sealed class Product
    {
        internal Product(ProductDefinition definition, decimal price) { this.definition = definition; metadata = new ProductMetadata { localizedPrice = price }; }
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public bool availableToPurchase { get { return true; } }
        /// <summary>The stand-in keeps no receipts.</summary>
        public bool hasReceipt { get { return false; } }
    }

    public sealed class ProductCollection
    {
        internal ProductCollection(Product[] all) { this.all = all; }
        public Product[] all { get; }
        public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
    }

    public sealed class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
        public Product purchasedProduct { get; }
    }

    public sealed class StoreID
    {
        public string store;
        public string id;
    }

    public sealed class ProductCatalogItem
    {
        public string id;
        public ProductType type;
        public decimal price;
        public ICollection<StoreID> allStoreIDs = new List<StoreID>();
    }

    public sealed class ProductCatalog
    {
        public ICollection<ProductCatalogItem> allProducts { get; private set; }

        public static ProductCatalog LoadDefaultCatalog()
        {
            var json = JsonDocument.Parse(Resources.Load<TextAsset>("IAPProductCatalog").text);
            var items = json.RootElement.GetProperty("products").EnumerateArray().Select(p => new ProductCatalogItem
            {
                id = p.GetProperty("id").GetString(),
                type = Enum.Parse<ProductType>(p.GetProperty("type").GetString()),
                price = p.GetProperty("price").GetDecimal(),
            });
            return new ProductCatalog { allProducts = items.ToList() };
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new StoreController(listener, new ProductCollection(builder.m_Products.ToArray()));
            // Initialization finishes inside this call and never fails, while Unity reports
            // success or failure later, asynchronously.
            listener.OnInitialized(store, store);
        }
    }

    public sealed class StoreController : IStoreController, IExtensionProvider, IAppleExtensions
    {
        private static bool s_ApproveNext;
        private IStoreListener m_Listener;

        internal StoreController(IStoreListener listener, ProductCollection products) { m_Listener = listener; this.products = products; }

        public ProductCollection products { get; }

        /// <summary>For tests only: the next purchase is paid.</summary>
        public static void ApproveNextPurchaseForTest() { s_ApproveNext = true; }

        public void InitiatePurchase(Product product)
        {
            bool paid = s_ApproveNext;
            s_ApproveNext = false;
            // The result of ProcessPurchase is ignored, so a purchase answered Pending is not
            // delivered again, as Unity would deliver it.
            if (paid) m_Listener.ProcessPurchase(new PurchaseEventArgs(product));
            else m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }

        /// <summary>
        /// Every extension is served by casting this controller, so only IAppleExtensions works;
        /// asking for any other extension type throws InvalidCastException.
        /// </summary>
        public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }

        /// <summary>Answers true and restores nothing: no product has a receipt.</summary>
        public void RestoreTransactions(Action<bool> callback) { callback(true); }
    }
}
