using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

/// <summary>
/// Wraps Unity IAP; the controller and extensions are static, so every instance shares one
/// initialized store.
/// </summary>
public class IAPHelper : IStoreListener {
    public delegate PurchaseProcessingResult HandlePurcaseSuccess(PurchaseEventArgs e);		// 内购成功回调

    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    /// <summary>
    /// Blocks a second purchase until ProcessPurchase, OnPurchaseFailed or a confirm clears it.
    /// </summary>
    private bool m_PurchaseInProgress = false;

    private int _retryCount = 0;
    /// <summary>
    /// OnInitializeFailed retries at most this many times; the count is never reset.
    /// </summary>
    private const int MAX_RETRY_COUNT = 100;

    private List<IAPProduct> _productList;

    public HandlePurcaseSuccess onHandlePurcase;
    private Action onHnadleInited;

    public IAPHelper() {
    }

    /// <summary>
    /// The callback is replaced even when already initialized, but it then never fires because
    /// OnInitialized is not called again.
    /// </summary>
    public void Init(List<IAPProduct> productList, Action onInited) {
        onHnadleInited = onInited;

        if (!IsInitialized()) {
            _productList = productList;

            InitUnityPurchase();
        }
    }

    /// <summary>
    /// Both the controller and the extensions must be set; OnInitialized sets them together.
    /// </summary>
    public bool IsInitialized() {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void InitUnityPurchase() {
        if (IsInitialized()) {
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        var module = StandardPurchasingModule.Instance();
        var builder = ConfigurationBuilder.Instance(module);

        // Needs _productList set by Init first; a null list throws here.
        for (int i = 0; i < _productList.Count; i++) {
            builder.AddProduct(_productList[i].productID, _productList[i].productType);
        }

        UnityPurchasing.Initialize(this, builder);
    }

    public void BuyProductByID(string productId) {

        if (IsInitialized()) {
            if (m_PurchaseInProgress) {
                return;
            }

            // Lookup the product associated with productId
            Product product = m_StoreController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase) {
                Debug.LogError(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));

                m_StoreController.InitiatePurchase(product);
                // Set after InitiatePurchase; the purchase result arrives asynchronously through
                // ProcessPurchase or OnPurchaseFailed.
                m_PurchaseInProgress = true;
            } else {
                // Otherwise ...
                // ... report the product look-up failure situation  
                Debug.LogError("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        } else {
            // Otherwise ...
            // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or retrying initiailization.
            Debug.LogError("BuyProductID FAIL. Not initialized.");
        }
    }

    public Product GetProductInfo(string productId) {
        // Throws if called before initialization, since the controller is still null.
        return m_StoreController.products.WithID(productId);
    }

    public void DoConfirmPendingPurchaseByID(string productId) {
        Product product = m_StoreController.products.WithID(productId);

        // Confirms only while a purchase is marked in progress; ProcessPurchase already clears the
        // flag, so a confirm after it does nothing.
        if (product != null && product.availableToPurchase && m_PurchaseInProgress) {
            m_StoreController.ConfirmPendingPurchase(product);
            m_PurchaseInProgress = false;
        }
    }

    /// <summary>
    /// Only Apple platforms restore; restored items come back through ProcessPurchase.
    /// </summary>
    public void RestorePurchases() {        
        // If Purchasing has not yet been set up ...
        if (!IsInitialized()) {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.LogError("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer) {
            // ... begin restoring purchases
            Debug.LogError("RestorePurchases started ...");
            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.LogError("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });

        }
        // Otherwise ...
        else {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.LogError("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
        Debug.LogError("内支付初始化成功!");

        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;

        var allprods = m_StoreController.products;
        Product[] prods = allprods.all;
        for (int i = 0; i < prods.Length; i++) {
            Debug.Log(prods[i].metadata.localizedTitle + "|" + prods[i].metadata.localizedPriceString + "|" + prods[i].metadata.localizedDescription + "|" + prods[i].metadata.isoCurrencyCode);
        }

        if (onHnadleInited != null)
            onHnadleInited();
    }


    public void OnInitializeFailed(InitializationFailureReason error) {
        Debug.LogError("内支付初始化失败!");

        switch (error) {
            case InitializationFailureReason.AppNotKnown:
                Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
                break;
            case InitializationFailureReason.PurchasingUnavailable:
                Debug.LogError("Billing disabled! Ask the user if billing is disabled in device settings.");
                break;
            case InitializationFailureReason.NoProductsAvailable:
                Debug.LogError("No products available for purchase! Developer configuration error; check product metadata!");
                break;
        }

        // Each failure counts; after MAX_RETRY_COUNT failures no further init is tried.
        _retryCount++;
        if (_retryCount > MAX_RETRY_COUNT) {
            return;
        }
        InitUnityPurchase();
    }


    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {
        Debug.LogError("内支付处理成功!");

        Debug.Log("Purchase OK: " + e.purchasedProduct.definition.id);
        Debug.Log("Receipt received: " + !string.IsNullOrEmpty(e.purchasedProduct.receipt));

        // Cleared before the handler runs, so a new purchase can start even while this one stays
        // pending.
        m_PurchaseInProgress = false;

        if (onHandlePurcase != null)
            return onHandlePurcase(e);

        Debug.LogError("未注册购买成功回掉函数");
        // With no handler the purchase is left pending, so the store delivers it again later.
        return PurchaseProcessingResult.Pending;
    }


    public void OnPurchaseFailed(Product item, PurchaseFailureReason r) {
        Debug.LogError("内支付处理失败!");

        Debug.LogError(item.definition.id + "|" + r.ToString());

        // Clears the lock so the player can try again.
        m_PurchaseInProgress = false;
    }


    private void OnTransactionsRestored(bool success) {
        Debug.LogError("恢复购买功能执行回掉函数!" + success);
        Debug.LogError("Transactions restored.");
    }

    private void OnDeferred(Product item) {
        Debug.LogError("Purchase deferred: " + item.definition.id);
    }
}
