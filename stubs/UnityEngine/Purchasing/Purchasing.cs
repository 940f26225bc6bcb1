// Stand-in for Unity IAP, UnityEngine.Purchasing (Unity is not on these machines): the store initializes with the products
// asked for (each available, on the GooglePlay ids) and answers every purchase unpaid through OnPurchaseFailed
// (PaymentDeclined).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule { }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined,
        DuplicateTransaction, Unknown
    }

    public class AppleAppStore { public const string Name = "AppleAppStore"; }
    public class GooglePlay { public const string Name = "GooglePlay"; }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> _byStore = new Dictionary<string, string>();

        public void Add(string id, params string[] stores) { foreach (var store in stores) _byStore[store] = id; }
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return _byStore.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId, ProductType type) { this.id = id; this.storeSpecificId = storeSpecificId; this.type = type; }
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }
    }

    public class ProductMetadata
    {
        /// <summary>
        /// Never set, so every price reads 0 and the currency always USD, where Unity IAP fills
        /// both from the store's product data.
        /// </summary>
        public decimal localizedPrice { get; private set; }
        public string isoCurrencyCode { get { return "USD"; } }
    }

    public class Product
    {
        internal Product(ProductDefinition definition) { this.definition = definition; metadata = new ProductMetadata(); }
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get { return true; } }
        public bool hasReceipt { get { return receipt != null; } }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();
        public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type) { return AddProduct(id, type, null); }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // Only the GooglePlay entry is used, on any platform, where Unity IAP picks the id for
            // the store in use; with no such entry the product id is used as the store id.
            var storeId = storeIDs == null ? null : storeIDs.Where(p => p.Key == GooglePlay.Name).Select(p => p.Value).FirstOrDefault();
            products.Add(new ProductDefinition(id, storeId ?? id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.products.Count == 0) { listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable); return; }
            var store = new Store(listener);
            foreach (var definition in builder.products) store.products.all.Add(new Product(definition));
            // OnInitialized runs before Initialize returns, where Unity IAP calls back later, once
            // the store answers.
            listener.OnInitialized(store, store);
        }
    }

    sealed class Store : IStoreController, IExtensionProvider, IAppleExtensions
    {
        readonly IStoreListener _listener;
        public Store(IStoreListener listener) { _listener = listener; products = new ProductCollection(); }

        public ProductCollection products { get; private set; }
        public T GetExtension<T>() where T : IStoreExtension { return this is T ? (T)(object)this : default(T); }
        /// <summary>
        /// Reports success at once and restores nothing, as no purchase ever completes here.
        /// </summary>
        public void RestoreTransactions(Action<bool> callback) { callback(true); }

        public void InitiatePurchase(Product product)
        {
            if (product == null || !products.all.Contains(product)) { _listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable); return; }
            _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception { }

    // Stand-ins for the classes Unity IAP's obfuscator generates: this store has no keys.
    public class GooglePlayTangle { public static byte[] Data() { return new byte[0]; } }
    public class AppleTangle { public static byte[] Data() { return new byte[0]; } }

    // The stand-in store issues no receipt, so every receipt fails as an unsigned receipt would.
    public class CrossPlatformValidator
    {
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }

        public void Validate(string unityIAPReceipt)
        {
            throw new IAPSecurityException();
        }
    }
}
