// Stand-in for Unity IAP's store (UnityEngine.Purchasing; a billing service: not rebuilt): it answers unpaid, and only a test's own call marks a purchase paid.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Unity IAP's listener also declares OnInitializeFailed; it is absent here, and this store's
    /// initialisation always succeeds.
    /// </summary>
    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
    }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        /// <summary>
        /// The modules are ignored here, whereas Unity IAP picks its store through them.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        // The store answers on the next frame, as a real store answers later than the call.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var products = new List<Product>();
            foreach (ProductDefinition definition in builder.products)
            {
                // Title and description are built from the id, and the price always shows "-",
                // where Unity IAP fills these from the store's listing.
                products.Add(new Product(definition, new ProductMetadata("-", definition.id, definition.id + " (" + definition.type + ")")));
            }
            var store = new StandInStore(listener, new ProductCollection(products.ToArray()));
            new GameObject("UnityPurchasing").AddComponent<StoreInitializer>().store = store;
        }
    }

    // Test-only switch (internal, seen only by the tests): a product marked here is paid on its next purchase.
    public static class StoreStandIn
    {
        internal static readonly HashSet<string> paid = new HashSet<string>();

        internal static void MarkPaidForTest(string productId)
        {
            paid.Add(productId);
        }
    }

    class StandInStore : IStoreController, IExtensionProvider
    {
        internal readonly IStoreListener listener;

        public ProductCollection products { get; private set; }

        internal StandInStore(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        public void InitiatePurchase(Product product)
        {
            if (StoreStandIn.paid.Remove(product.definition.id))
            {
                product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + System.Guid.NewGuid().ToString("N") + "\"}";
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
            else
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }

    class StoreInitializer : MonoBehaviour
    {
        internal StandInStore store;

        void Update()
        {
            Object.Destroy(gameObject);
            store.listener.OnInitialized(store, store);
        }
    }
}
