// Stand-in for Unity IAP (namespace UnityEngine.Purchasing), written from the game's calls.
// Plain: the store sets up at once with the products asked for (no store prices), and a purchase
// is never paid: it fails at once as declined. Only a test may pay for one, with StoreStandIn.MarkBought.
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule { }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum InitializationFailureReason { PurchasingUnavailable }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }

    public interface IExtensionProvider { }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public class ProductDefinition
    {
        public string id { get; private set; }

        public ProductDefinition(string id)
        {
            this.id = id;
        }
    }

    // No store answers here, so no local price is known.
    public class ProductMetadata
    {
        public decimal localizedPrice { get; private set; }
        public string isoCurrencyCode { get; private set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }

        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            metadata = new ProductMetadata();
        }
    }

    public class ProductCollection
    {
        readonly List<Product> all = new List<Product>();

        internal void Add(Product product)
        {
            all.Add(product);
        }

        public Product WithID(string id)
        {
            return all.Find(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        internal PurchaseEventArgs(Product product)
        {
            purchasedProduct = product;
        }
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
        internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        /// <summary>
        /// The type is dropped, so consumable, non-consumable and subscription products behave
        /// alike here. Unity keeps the type on the definition.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            definitions.Add(new ProductDefinition(id));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        // Set up at once with the builder's products.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var controller = new StoreController(listener);
            foreach (var d in builder.definitions) controller.products.Add(new Product(d));
            listener.OnInitialized(controller, controller);
        }
    }

    class StoreController : IStoreController, IExtensionProvider
    {
        readonly IStoreListener listener;

        public ProductCollection products { get; private set; }

        public StoreController(IStoreListener listener)
        {
            this.listener = listener;
            products = new ProductCollection();
        }

        public void InitiatePurchase(string productId)
        {
            var product = products.WithID(productId);
            if (product == null)
            {
                listener.OnPurchaseFailed(new Product(new ProductDefinition(productId)), PurchaseFailureReason.ProductUnavailable);
                return;
            }
            if (StoreStandIn.TakePaid(productId))
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            else
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }
    }

    // Stand-in only, for tests: nothing in the program may call it.
    public static class StoreStandIn
    {
        static readonly List<string> paid = new List<string>();

        // Pays for the next purchase of the product.
        public static void MarkBought(string productId)
        {
            lock (paid) paid.Add(productId);
        }

        internal static bool TakePaid(string productId)
        {
            lock (paid) return paid.Remove(productId);
        }
    }
}
