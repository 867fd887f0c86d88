// Stand-in for Unity's in-app purchasing (the app store's billing): a plain replacement that sells nothing.
// Initializing hands the listener a controller with the products added; every purchase is declined
// (PaymentDeclined) unless a test itself sets UnityPurchasing.approvePurchasesForTests.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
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

    public interface IExtensionProvider
    {
    }

    public enum InitializationFailureReason { }
    public enum PurchaseFailureReason { PaymentDeclined }
    public enum PurchaseProcessingResult { Complete }
    public enum ProductType { Consumable, NonConsumable }

    public class ProductDefinition
    {
        public string id, storeSpecificId;
    }

    public class Product
    {
        public ProductDefinition definition;
        /// <summary>
        /// Every product is purchasable here; in the real service, availability comes from the
        /// store.
        /// </summary>
        public bool availableToPurchase = true;
    }

    public class ProductCollection
    {
        internal List<Product> all = new List<Product>();

        public Product WithID(string id) => all.Find(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal ProductCollection products = new ProductCollection();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.all.Add(new Product { definition = new ProductDefinition { id = id, storeSpecificId = id } });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>For tests only: nothing in the game or the host sets it.</summary>
        public static bool approvePurchasesForTests;

        /// <summary>
        /// Reports success at once, inside this call, and never calls OnInitializeFailed; Unity's
        /// real initialization completes asynchronously and can fail.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store { listener = listener, products = builder.products };
            listener.OnInitialized(store, store);
        }

        class Store : IStoreController, IExtensionProvider
        {
            public IStoreListener listener;
            public ProductCollection products { get; set; }

            public void InitiatePurchase(Product product)
            {
                if (approvePurchasesForTests)
                    listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                else
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}
