// Stand-in for Unity IAP (UnityEngine.Purchasing): a store selling each product asked for at 0.99 EUR that is never paid: every purchase fails, unless a test sets StandInStore.nextPurchaseSucceeds.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ProductUnavailable,
        UserCancelledPurchase,
        PaymentDeclined,
        Unknown
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public class ProductDefinition
    {
        public string id;
        public ProductType type;
    }

    public class ProductMetadata
    {
        public decimal localizedPrice;
        public string isoCurrencyCode;
        public string localizedPriceString;
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata;
    }

    public class ProductCollection
    {
        public Product[] all;

        public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider { }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition { id = id, type = type });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new StandInStore(listener, builder.products);
            // Answers at once, inside this call, with the store as both controller and extensions;
            // Unity IAP calls back later, after the store has been queried.
            listener.OnInitialized(store, store);
        }
    }

    public class StandInStore : IStoreController, IExtensionProvider
    {
        /// <summary>
        /// The next purchase goes through (once); left false, the store answers PaymentDeclined.
        /// </summary>
        public static bool nextPurchaseSucceeds;

        private readonly IStoreListener _listener;

        internal StandInStore(IStoreListener listener, List<ProductDefinition> definitions)
        {
            _listener = listener;
            products = new ProductCollection
            {
                all = definitions.Select(d => new Product { definition = d, metadata = new ProductMetadata { localizedPrice = 0.99m, isoCurrencyCode = "EUR", localizedPriceString = "0,99 €" } }).ToArray()
            };
        }

        public ProductCollection products { get; private set; }

        public void InitiatePurchase(Product product)
        {
            if (nextPurchaseSucceeds)
            {
                nextPurchaseSucceeds = false;
                // The returned result is ignored, so Pending changes nothing here, while Unity IAP
                // keeps a pending purchase open until it is confirmed.
                _listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
            }
            else
            {
                _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}
