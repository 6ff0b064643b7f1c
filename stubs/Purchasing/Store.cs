// Stand-in for Unity's in-app purchase service (UnityEngine.Purchasing): the store and its
// listener. There is no store to pay in, so every purchase answers unpaid (OnPurchaseFailed,
// PaymentDeclined) and grants nothing. Only a test's own call to StandInStore.PayNextPurchase
// makes the next purchase go through (ProcessPurchase).
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable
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
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
    }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }

        public ProductDefinition(string id)
        {
            this.id = id;
            storeSpecificId = id;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public bool availableToPurchase { get { return true; } }

        public Product(ProductDefinition definition)
        {
            this.definition = definition;
        }
    }

    public class ProductCollection
    {
        readonly List<Product> m_products = new List<Product>();

        internal ProductCollection(IEnumerable<string> ids)
        {
            foreach (string id in ids)
                m_products.Add(new Product(new ProductDefinition(id)));
        }

        /// <summary>The product of that id, or null.</summary>
        public Product WithID(string id)
        {
            return m_products.Find(p => p.definition.id == id);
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

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<string> m_ids = new List<string>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            m_ids.Add(id);
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>The store opens at once with the products the builder names.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            listener.OnInitialized(new StandInStore(listener, new ProductCollection(builder.m_ids)), new StandInStore.Extensions());
        }
    }

    /// <summary>The store: it answers each purchase at once, unpaid unless a test armed a payment.</summary>
    public class StandInStore : IStoreController
    {
        internal class Extensions : IExtensionProvider
        {
        }

        static bool s_payNext;
        readonly IStoreListener m_listener;

        public ProductCollection products { get; private set; }

        internal StandInStore(IStoreListener listener, ProductCollection products)
        {
            m_listener = listener;
            this.products = products;
        }

        /// <summary>For tests only: the next purchase is paid. The start never calls it.</summary>
        public static void PayNextPurchase()
        {
            s_payNext = true;
        }

        public void InitiatePurchase(Product product)
        {
            bool paid = s_payNext;
            s_payNext = false;
            if (paid)
                m_listener.ProcessPurchase(new PurchaseEventArgs(product));
            else
                m_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }
    }
}
