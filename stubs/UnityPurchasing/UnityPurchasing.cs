// Stands in for Unity IAP (UnityEngine.Purchasing, the store listener API the game's
// FMIAPManager uses). A billing stand-in that answers unpaid: initialization succeeds with the
// products asked for (no prices), and a purchase fails as declined. Only a test's own call,
// TestStore.Pay, lets one purchase of a product go through to ProcessPurchase with the receipt
// the test gives. As with the real store, answers come on a later frame, not inside the call.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
    // A store module handed to ConfigurationBuilder.
    public interface IPurchasingModule
    {
    }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending,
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
        Unknown,
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
    }

    public static class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    // A product's id in each store: { id, storeName } pairs.
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly Dictionary<string, string> m_byStore = new Dictionary<string, string>();

        public void Add(string id, string store)
        {
            m_byStore[store] = id;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return m_byStore.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal string For(string store, string fallback)
        {
            string id;
            return m_byStore.TryGetValue(store, out id) ? id : fallback;
        }
    }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }

        internal ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }
    }

    // What the store says about a product. This store has no prices: 0 and an empty text.
    public class ProductMetadata
    {
        public string localizedPriceString { get; private set; }
        public string localizedTitle { get; private set; }
        public string localizedDescription { get; private set; }
        public string isoCurrencyCode { get; private set; }
        public decimal localizedPrice { get; private set; }

        internal ProductMetadata(string title)
        {
            localizedPriceString = string.Empty;
            localizedTitle = title;
            localizedDescription = string.Empty;
            // Every product gets the same currency code, a price of 0, an empty price text and its
            // own id as title, whatever a real store would report.
            isoCurrencyCode = "KRW";
            localizedPrice = 0m;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; private set; }
        // Set while a purchase of the product waits to be confirmed.
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }

        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            metadata = new ProductMetadata(definition.id);
            // Every product is purchasable here, while a real store can report false for a product
            // it doesn't know.
            availableToPurchase = true;
        }
    }

    public class ProductCollection
    {
        private readonly List<Product> m_products = new List<Product>();

        public Product[] all
        {
            get { return m_products.ToArray(); }
        }

        public Product WithID(string id)
        {
            return m_products.Find(p => p.definition.id == id);
        }

        internal void Add(ProductDefinition definition)
        {
            if (WithID(definition.id) == null)
                m_products.Add(new Product(definition));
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

    public interface IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void ConfirmPendingPurchase(Product product);
        void FetchAdditionalProducts(HashSet<ProductDefinition> products, Action successCallback, Action<InitializationFailureReason> failCallback);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule s_instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return s_instance;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> m_products = new List<ProductDefinition>();

        /// <summary>
        /// The modules passed in are ignored, while Unity IAP builds its store from them.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // The GooglePlay id is taken on every platform, falling back to the product id. Unity
            // IAP picks the id for the store actually in use.
            m_products.Add(new ProductDefinition(id, storeIDs.For(GooglePlay.Name, id), type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// Initialization always succeeds here, so OnInitializeFailed is never called. A real store
        /// can fail, for example when billing is unavailable.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StandInStore store = new StandInStore(listener, builder.m_products);
            PurchasingDispatcher.Post(() => listener.OnInitialized(store, store));
        }
    }

    // The test's side of the store: payments a test makes before the game buys.
    public static class TestStore
    {
        private static readonly Dictionary<string, Queue<string>> s_payments = new Dictionary<string, Queue<string>>();

        // Lets the next purchase of productId succeed, handing the game this receipt.
        public static void Pay(string productId, string receipt)
        {
            Queue<string> q;
            if (!s_payments.TryGetValue(productId, out q))
            {
                q = new Queue<string>();
                s_payments.Add(productId, q);
            }
            q.Enqueue(receipt);
        }

        internal static bool TakePayment(string productId, out string receipt)
        {
            Queue<string> q;
            if (s_payments.TryGetValue(productId, out q) && q.Count > 0)
            {
                receipt = q.Dequeue();
                return true;
            }
            receipt = null;
            return false;
        }
    }

    internal sealed class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        private readonly IStoreListener m_listener;
        private readonly ProductCollection m_products = new ProductCollection();
        private int m_nextTransaction = 1;

        public StandInStore(IStoreListener listener, List<ProductDefinition> definitions)
        {
            m_listener = listener;
            foreach (ProductDefinition d in definitions)
                m_products.Add(d);
        }

        public ProductCollection products
        {
            get { return m_products; }
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            // Only extensions this class implements come back, and IAppleExtensions has no
            // members. Any other type gives null whatever the platform, whereas Unity IAP returns
            // working store extensions.
            return this is T ? (T)(object)this : default(T);
        }

        public void InitiatePurchase(Product product)
        {
            PurchasingDispatcher.Post(() =>
            {
                string receipt;
                // Without a payment queued by TestStore.Pay, the purchase fails as
                // PaymentDeclined, where a real store would run its own purchase flow. Each Pay
                // covers exactly one purchase of its product, taken in the order paid.
                if (!TestStore.TakePayment(product.definition.id, out receipt))
                {
                    m_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                product.transactionID = "T" + (m_nextTransaction++).ToString();
                product.receipt = receipt;
                if (m_listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Complete)
                    ConfirmPendingPurchase(product);
            });
        }

        public void ConfirmPendingPurchase(Product product)
        {
            product.transactionID = null;
            product.receipt = null;
        }

        public void FetchAdditionalProducts(HashSet<ProductDefinition> products, Action successCallback, Action<InitializationFailureReason> failCallback)
        {
            foreach (ProductDefinition d in products)
                m_products.Add(d);
            // New products are always accepted and failCallback is never called, unlike a real
            // store, which can fail the fetch.
            PurchasingDispatcher.Post(successCallback);
        }
    }

    // Runs the store's answers on the next frames of the player loop.
    internal sealed class PurchasingDispatcher : MonoBehaviour
    {
        private static PurchasingDispatcher s_instance;
        private static readonly Queue<Action> s_queue = new Queue<Action>();

        public static void Post(Action action)
        {
            if (s_instance == null)
            {
                GameObject go = new GameObject("UnityPurchasing");
                Object.DontDestroyOnLoad(go);
                s_instance = go.AddComponent<PurchasingDispatcher>();
            }
            s_queue.Enqueue(action);
        }

        private void Update()
        {
            int count = s_queue.Count;
            while (count-- > 0)
                s_queue.Dequeue()();
        }
    }
}
