// Stand-in for Unity IAP, UnityEngine.Purchasing (Unity is not on these machines): the store initializes with the products
// asked for (each available, on the GooglePlay ids) and answers every purchase unpaid through OnPurchaseFailed
// (PaymentDeclined). Only a test may make purchases go through, with UnityEngine.StandIn.Billing.Pays.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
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
        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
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
            listener.OnInitialized(store, store);
        }
    }

    sealed class Store : IStoreController, IExtensionProvider, IAppleExtensions
    {
        readonly IStoreListener _listener;
        public Store(IStoreListener listener) { _listener = listener; products = new ProductCollection(); }

        public ProductCollection products { get; private set; }
        public T GetExtension<T>() where T : IStoreExtension { return this is T ? (T)(object)this : default(T); }
        public void RestoreTransactions(Action<bool> callback) { callback(true); }

        public void InitiatePurchase(Product product)
        {
            if (product == null || !products.all.Contains(product)) { _listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable); return; }
            if (!StandIn.Billing.Pays) { _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); return; }
            product.transactionID = "GPA.StandIn." + Guid.NewGuid().ToString("N");
            var data = new JObject
            {
                { "orderId", product.transactionID }, { "packageName", Application.identifier }, { "productId", product.definition.storeSpecificId },
                { "purchaseTime", (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds }, { "purchaseState", 0 },
                { "purchaseToken", Guid.NewGuid().ToString("N") }
            };
            var payload = new JObject { { "json", data.ToString(Newtonsoft.Json.Formatting.None) }, { "signature", "" } };
            product.receipt = new JObject
            {
                { "Store", GooglePlay.Name }, { "TransactionID", product.transactionID }, { "Payload", payload.ToString(Newtonsoft.Json.Formatting.None) }
            }.ToString(Newtonsoft.Json.Formatting.None);
            StandIn.Billing.issued.Add(product.receipt);
            _listener.ProcessPurchase(new PurchaseEventArgs(product));
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception { }

    // Stand-ins for the classes Unity IAP's obfuscator generates: this store has no keys.
    public class GooglePlayTangle { public static byte[] Data() { return new byte[0]; } }
    public class AppleTangle { public static byte[] Data() { return new byte[0]; } }

    // Accepts only receipts that the stand-in store issued; anything else fails as an unsigned receipt would.
    public class CrossPlatformValidator
    {
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }

        public void Validate(string unityIAPReceipt)
        {
            if (unityIAPReceipt == null || !StandIn.Billing.issued.Contains(unityIAPReceipt)) throw new IAPSecurityException();
        }
    }
}

namespace UnityEngine.StandIn
{
    // Not a Unity API: a test's switch for the stand-in store. While Pays is true, purchases go through to ProcessPurchase
    // with a GooglePlay-shaped receipt that the validator accepts. The game and the start never set it.
    public static class Billing
    {
        public static bool Pays;
        internal static readonly HashSet<string> issued = new HashSet<string>();
    }
}
