// Stand-in for Unity IAP (UnityEngine.Purchasing): the store initialises at once with the builder's products and answers every purchase unpaid (user cancelled) unless a test armed the next one with UnityPurchasing.ApproveNextPurchase.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown
    }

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
        void InitiatePurchase(string productId);
    }

    /// <summary>Store-specific extensions; no store is present, so none is offered.</summary>
    public interface IExtensionProvider
    {
    }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }

        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            storeSpecificId = id;
            this.type = type;
        }
    }

    /// <summary>No store is asked for prices, so the metadata is empty.</summary>
    public class ProductMetadata
    {
        public string localizedPriceString { get; private set; } = string.Empty;
        public string isoCurrencyCode { get; private set; } = string.Empty;
        public decimal localizedPrice { get; private set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; private set; }
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }
        public bool hasReceipt => !string.IsNullOrEmpty(receipt);

        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            metadata = new ProductMetadata();
            availableToPurchase = true;
        }
    }

    public class ProductCollection
    {
        private readonly Dictionary<string, Product> _byId = new Dictionary<string, Product>();

        public Product[] all { get; private set; }

        internal ProductCollection(List<Product> products)
        {
            all = products.ToArray();
            foreach (Product p in products)
            {
                _byId[p.definition.id] = p;
            }
        }

        public Product WithID(string id)
        {
            Product p;
            return id != null && _byId.TryGetValue(id, out p) ? p : null;
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public class StandardPurchasingModule
    {
        private static readonly StandardPurchasingModule _instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return _instance;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        /// <summary>A product id added twice is kept once, as the store does.</summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            if (products.Exists(p => p.id == id) == false)
            {
                products.Add(new ProductDefinition(id, type));
            }
            return this;
        }
    }

    public static class UnityPurchasing
    {
        private static bool _approveNext;
        private static string _approveReceipt;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var list = new List<Product>();
            foreach (ProductDefinition d in builder.products)
            {
                list.Add(new Product(d));
            }
            // OnInitialized runs before Initialize returns, even when the builder holds no
            // products; in Unity IAP the store answers later, and a catalogue none of whose
            // products are available gives OnInitializeFailed with NoProductsAvailable.
            listener.OnInitialized(new StoreController(listener, new ProductCollection(list)), new ExtensionProvider());
        }

        /// <summary>
        /// Test hook: the next purchase started on any controller is paid and handed to
        /// ProcessPurchase (with the given receipt, if any) instead of being cancelled.
        /// </summary>
        public static void ApproveNextPurchase(string receipt = null)
        {
            _approveNext = true;
            _approveReceipt = receipt;
        }

        internal static bool TakeApproval(out string receipt)
        {
            bool approved = _approveNext;
            receipt = _approveReceipt;
            _approveNext = false;
            _approveReceipt = null;
            return approved;
        }

        private class ExtensionProvider : IExtensionProvider
        {
        }

        private class StoreController : IStoreController
        {
            private readonly IStoreListener _listener;

            public ProductCollection products { get; private set; }

            public StoreController(IStoreListener listener, ProductCollection products)
            {
                _listener = listener;
                this.products = products;
            }

            public void InitiatePurchase(string productId)
            {
                InitiatePurchase(products.WithID(productId));
            }

            public void InitiatePurchase(Product product)
            {
                // Here a null or unknown product goes to OnPurchaseFailed with ProductUnavailable;
                // Unity IAP only logs a warning for those and calls no listener method.
                if (product == null || products.WithID(product.definition.id) != product)
                {
                    _listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                    return;
                }

                string receipt;
                if (TakeApproval(out receipt) == false)
                {
                    _listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
                    return;
                }

                product.transactionID = Guid.NewGuid().ToString("N");
                product.receipt = receipt;
                // ProcessPurchase runs inside InitiatePurchase and its PurchaseProcessingResult is
                // dropped, so Pending leaves nothing to confirm; in Unity IAP the purchase arrives
                // later, and a pending one waits for ConfirmPendingPurchase and is handed over
                // again on the next start.
                _listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    /// <summary>Receipt validation is not offered; the type only keeps the namespace present.</summary>
    public class IAPSecurityException : Exception
    {
    }
}
