// Stand-in for Unity IAP (a billing service), not the SDK: the store answers every purchase unpaid, unless a test's
// own call has made it take the next payment.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        NonConsumable
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable
    }

    public interface IPurchasingModule
    {
    }

    public interface IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
        string GetTransactionReceiptForProduct(Product product);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> Products = new List<Product>();

        public static ConfigurationBuilder Instance(IPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            Products.Add(new Product { definition = new ProductDefinition { id = id, storeSpecificId = id, type = type } });
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id, storeSpecificId;
        public ProductType type;
    }

    public class Product
    {
        public ProductDefinition definition;
        public bool hasReceipt;
        public bool availableToPurchase = true;
    }

    public class ProductCollection
    {
        internal List<Product> All;

        public Product WithID(string id) => All.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public static class UnityPurchasing
    {
        private static bool _payNext;

        /// <summary>
        /// The store takes the next payment. Only a test calls this.
        /// </summary>
        public static void TakeNextPayment() => _payNext = true;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Debug.Log("Unity IAP: store initialized with " + string.Join(", ", builder.Products.Select(p => p.definition.id)));
            var store = new Store { Listener = listener, products = new ProductCollection { All = builder.Products } };
            // OnInitialized is called at once, inside Initialize, where Unity IAP answers later,
            // after the store has replied.
            listener.OnInitialized(store, store);
        }

        internal static void Reset() => _payNext = false;

        private class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            internal IStoreListener Listener;

            public ProductCollection products { get; set; }

            public void InitiatePurchase(Product product)
            {
                Debug.Log($"Unity IAP: purchase of {product.definition.id} {(_payNext ? "paid" : "declined")}");
                if (!_payNext)
                {
                    // Failure is reported inside InitiatePurchase itself, where Unity IAP reports
                    // it later.
                    Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                _payNext = false;
                product.hasReceipt = true;
                Listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
            }

            public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;

            /// <summary>
            /// Reports success at once and restores nothing, where the Apple store restores past
            /// purchases before answering.
            /// </summary>
            public void RestoreTransactions(Action<bool> callback) => callback(true);

            /// <summary>
            /// Gives the product id as the receipt, or an empty string, not a store receipt.
            /// </summary>
            public string GetTransactionReceiptForProduct(Product product) => product.hasReceipt ? product.definition.id : string.Empty;
        }
    }
}
