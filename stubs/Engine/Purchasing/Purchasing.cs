// Stand-in for Unity IAP (billing). It answers unpaid: initialisation succeeds, every purchase fails, and the receipt
// validator refuses every receipt. Only a test may put another store in UnityPurchasing.Store.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.Security;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Only Consumable exists here. Unity IAP also has NonConsumable and Subscription.
    /// </summary>
    public enum ProductType { Consumable }
    /// <summary>
    /// This has no Pending, and the return value of ProcessPurchase is ignored. Unity IAP keeps a
    /// Pending purchase open until it is confirmed.
    /// </summary>
    public enum PurchaseProcessingResult { Complete }
    /// <summary>
    /// This stub has no reasons and never reports a failed initialisation. Unity IAP can call
    /// OnInitializeFailed, for example with PurchasingUnavailable.
    /// </summary>
    public enum InitializationFailureReason { }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined }

    public interface IPurchasingModule { }
    public interface IExtensionProvider { }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    /// <summary>The store the stand-in sells through: it pays, or it refuses, and it checks receipts.</summary>
    public interface IStandInStore
    {
        /// <summary>A receipt and transaction id for a paid purchase, or null when the purchase fails.</summary>
        Tuple<string, string> Pay(Product product);
        /// <summary>The receipt's contents, or an IAPSecurityException for a receipt it does not accept.</summary>
        IPurchaseReceipt[] Validate(string receipt, byte[] googlePublicKey, byte[] appleRootCert, string bundleId);
    }

    sealed class UnpaidStore : IStandInStore
    {
        public Tuple<string, string> Pay(Product product) { return null; }

        public IPurchaseReceipt[] Validate(string receipt, byte[] googlePublicKey, byte[] appleRootCert, string bundleId)
        {
            throw new IAPSecurityException("The stand-in accepts no receipt.");
        }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId, ProductType type) { this.id = id; this.storeSpecificId = storeSpecificId; }
        public string id { get; }
        public string storeSpecificId { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition) { this.definition = definition; }
        public ProductDefinition definition { get; }
        /// <summary>
        /// This stub always returns true. In Unity IAP the value comes from the store's product
        /// data.
        /// </summary>
        public bool availableToPurchase { get { return true; } }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        readonly List<Product> _products;
        internal ProductCollection(IEnumerable<Product> products) { _products = products.ToList(); }
        public Product WithStoreSpecificID(string id) { return _products.FirstOrDefault(p => p.definition.storeSpecificId == id); }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
        public Product purchasedProduct { get; }
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            if (definitions.All(d => d.id != id)) definitions.Add(new ProductDefinition(id, id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        static IStandInStore _store = new UnpaidStore();

        /// <summary>The stand-in's store answers unpaid. Only a test may set another.</summary>
        public static IStandInStore Store { get { return _store; } set { _store = value ?? new UnpaidStore(); } }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var controller = new StoreController(listener, builder.definitions.Select(d => new Product(d)));
            // In this stub OnInitialized runs at once, inside Initialize. Unity IAP calls the
            // listener later, after the store answers.
            listener.OnInitialized(controller, new Extensions());
        }

        sealed class Extensions : IExtensionProvider { }

        sealed class StoreController : IStoreController
        {
            readonly IStoreListener _listener;
            public StoreController(IStoreListener listener, IEnumerable<Product> products) { _listener = listener; this.products = new ProductCollection(products); }
            public ProductCollection products { get; }

            /// <summary>
            /// Unity IAP calls ProcessPurchase or OnPurchaseFailed later. This stub calls the
            /// listener before InitiatePurchase returns.
            /// </summary>
            public void InitiatePurchase(Product product)
            {
                var paid = product == null ? null : _store.Pay(product);
                if (paid == null)
                {
                    Debug.Log("Purchasing: the stand-in store declines " + product?.definition.id);
                    _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                product.receipt = paid.Item1;
                product.transactionID = paid.Item2;
                _listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt
    {
        string transactionID { get; }
        string productID { get; }
        DateTime purchaseDate { get; }
    }

    public class IAPSecurityException : Exception
    {
        public IAPSecurityException() { }
        public IAPSecurityException(string message) : base(message) { }
    }

    public class CrossPlatformValidator
    {
        readonly byte[] _google, _apple;
        readonly string _bundleId;

        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
            _google = googlePublicKey;
            _apple = appleRootCert;
            _bundleId = appBundleId;
        }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            return UnityPurchasing.Store.Validate(unityIAPReceipt, _google, _apple, _bundleId);
        }
    }

    /// <summary>Generated by the IAP plug-in's obfuscator from the store's key; the stand-in's is empty.</summary>
    public static class GooglePlayTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }

    /// <summary>Generated by the IAP plug-in's obfuscator from Apple's root certificate; the stand-in's is empty.</summary>
    public static class AppleTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }
}
