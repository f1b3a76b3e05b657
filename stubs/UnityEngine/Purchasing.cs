// Stands in for Unity IAP (UnityEngine.Purchasing): a local store with no billing behind it. It initialises
// with the products it was given and answers every purchase unpaid (OnPurchaseFailed) unless a test sets
// UnityPurchasing.NextPurchasePaid (then ProcessPurchase). Answers come on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;
using Stubs;

namespace UnityEngine.Purchasing.Extension {
    public interface IPurchasingModule { }
    public interface IStoreExtension { }
}

namespace UnityEngine.Purchasing {
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { ProductUnavailable, ExistingPurchasePending, PaymentDeclined }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public class ProductDefinition {
        public readonly string id;
        public readonly ProductType type;
        public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
    }

    // No store console is reachable, so there is no localised title, price or description.
    public class ProductMetadata {
        public string localizedTitle = "", localizedDescription = "", localizedPriceString = "", isoCurrencyCode = "";
    }

    public class Product {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; private set; }
        public string receipt { get; internal set; }
        internal Product(ProductDefinition def) { definition = def; metadata = new ProductMetadata(); availableToPurchase = true; }
    }

    public class ProductCollection {
        readonly List<Product> m_products;
        internal ProductCollection(List<Product> products) { m_products = products; }
        public Product[] all { get { return m_products.ToArray(); } }
        public Product WithID(string id) { return m_products.Find(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs {
        public Product purchasedProduct { get; private set; }
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public interface IStoreListener {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IExtensionProvider {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension {
        void RestoreTransactions(Action<bool> callback);
    }

    public class StandardPurchasingModule : IPurchasingModule {
        static readonly StandardPurchasingModule s_instance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() { return s_instance; }
    }

    public class ConfigurationBuilder {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        /// <summary>
        /// The module argument is ignored and each call gives a new empty builder, whereas Unity
        /// uses the module to choose the platform store.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule module) { return new ConfigurationBuilder(); }
        public ConfigurationBuilder AddProduct(string id, ProductType type) {
            products.RemoveAll(p => p.id == id);
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing {
        /// <summary>Test-only: the next purchase is paid (ProcessPurchase) instead of declined; one purchase.</summary>
        public static bool NextPurchasePaid;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) {
            var store = new LocalStore(listener, builder.products);
            LaterFrame.Run(() => {
                if (store.products.all.Length == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                else listener.OnInitialized(store, store);
            });
        }
    }

    class LocalStore : IStoreController, IExtensionProvider, IAppleExtensions {
        readonly IStoreListener m_listener;
        readonly HashSet<string> m_pending = new HashSet<string>();   // paid but not yet confirmed
        static int s_transactions;
        public ProductCollection products { get; private set; }

        public LocalStore(IStoreListener listener, List<ProductDefinition> defs) {
            m_listener = listener;
            products = new ProductCollection(defs.ConvertAll(d => new Product(d)));
        }

        public void InitiatePurchase(Product product) {
            bool paid = UnityPurchasing.NextPurchasePaid;
            UnityPurchasing.NextPurchasePaid = false;
            LaterFrame.Run(() => {
                string id = product.definition.id;
                if (products.WithID(id) != product || !product.availableToPurchase) m_listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                else if (m_pending.Contains(id)) m_listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending);
                else if (!paid) m_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                else {
                    // The receipt is plain text, not the JSON with Store, TransactionID and
                    // Payload that Unity IAP gives, so code that parses receipts finds none of
                    // those fields.
                    product.receipt = "local-" + (++s_transactions);
                    if (m_listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Pending) m_pending.Add(id);
                }
            });
        }

        public void ConfirmPendingPurchase(Product product) { m_pending.Remove(product.definition.id); }

        public T GetExtension<T>() where T : IStoreExtension { return this is T ext ? ext : default(T); }

        // Nothing is owned beyond this session's consumables, so a restore ends with nothing delivered.
        public void RestoreTransactions(Action<bool> callback) { LaterFrame.Run(() => callback(true)); }
    }
}
