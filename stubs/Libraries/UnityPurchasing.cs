// Stand-in for the store behind Unity IAP (UnityEngine.Purchasing): only what IAPManager calls to
// buy and restore. A billing service is not rebuilt here: the store answers every purchase unpaid,
// a frame later, and restores nothing. Only a test's own call (StoreStandIn.MarkPaidForTest) makes
// a product paid.
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension {
    public interface IPurchasingModule { }
    public interface IStoreExtension { }
}

namespace UnityEngine.Purchasing {
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, ProductUnavailable, PaymentDeclined, UserCancelled, Unknown }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public class ProductDefinition {
        public string id;
        public ProductType type;
    }

    public class Product {
        public ProductDefinition definition;
        public bool hasReceipt;
    }

    public class PurchaseEventArgs {
        public Product purchasedProduct;
    }

    public interface IStoreController {
        void InitiatePurchase(string productId);
    }

    public interface IExtensionProvider {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IGooglePlayStoreExtensions : IStoreExtension {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IStoreListener {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public class StandardPurchasingModule : IPurchasingModule {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder {
        internal readonly Dictionary<string, Product> products = new Dictionary<string, Product>();
        /// <summary>
        /// The module is ignored here. In Unity IAP, the module decides which stores the built
        /// configuration serves.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type) {
            products[id] = new Product { definition = new ProductDefinition { id = id, type = type } };
            return this;
        }
    }

    public static class UnityPurchasing {
        /// <summary>
        /// OnInitialized is called at once, inside this call, with every added product. Unity IAP
        /// initializes asynchronously and answers the listener later.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) {
            var store = new StoreStandIn(listener, builder.products);
            listener.OnInitialized(store, store);
        }
    }

    public class StoreStandIn : IStoreController, IExtensionProvider, IGooglePlayStoreExtensions {
        static readonly HashSet<string> paid = new HashSet<string>();
        readonly IStoreListener listener;
        readonly Dictionary<string, Product> products;

        internal StoreStandIn(IStoreListener listener, Dictionary<string, Product> products) {
            this.listener = listener;
            this.products = products;
        }

        /// <summary>For tests only: the store answers this product paid from now on.</summary>
        public static void MarkPaidForTest(string productId) => paid.Add(productId);
        public static void ClearPaidForTest() => paid.Clear();

        public void InitiatePurchase(string productId) {
            Debug.Log("[Store] purchase " + productId);
            Action answer = null;
            answer = () => {
                Host.Ticked -= answer;
                if (!products.TryGetValue(productId, out var product))
                    listener.OnPurchaseFailed(new Product { definition = new ProductDefinition { id = productId } }, PurchaseFailureReason.ProductUnavailable);
                else if (paid.Contains(productId)) {
                    product.hasReceipt = true;
                    listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                } else
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            };
            Host.Ticked += answer;
        }

        public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;

        public void RestoreTransactions(Action<bool> callback) {
            Debug.Log("[Store] restore");
            foreach (var product in products.Values)
                if (paid.Contains(product.definition.id)) {
                    product.hasReceipt = true;
                    listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                }
            callback(true);
        }
    }
}
