/*
 * Sets up Unity IAP with one product per IAPSettings entry and keeps the store controller once
 * initialization succeeds. A purchase stores the caller's callback, and ProcessPurchase or
 * OnPurchaseFailed answers it. A RemoveAds purchase disables ads and saves GameData before the
 * callback runs. Restore goes through the Google Play extension and only logs its result.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Buys and restores the store products of IAPSettings; a paid RemoveAds turns the ads off.
/// </summary>
public class IAPManager : MonoBehaviour, IStoreListener {
    public static IAPManager Instance { get; private set; }

    [SerializeField]
    IAPSettings iapSettings;

    IStoreController storeController;
    IExtensionProvider storeExtensions;
    Action<bool> buyCallback;

    void Awake() {
        Instance = this;
    }

    void Start() {
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (var item in iapSettings.buyItems) {
            // Subscription wins when both flags are set; neither flag gives NonConsumable.
            var type = item.isSubscription ? ProductType.Subscription : item.isConsumable ? ProductType.Consumable : ProductType.NonConsumable;
            builder.AddProduct(item.CurrentStoreId, type);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    public void BuyProduct(BuyItemData item, Action<bool> callback) {
        // Before OnInitialized runs, or for a null item, the caller is answered false at once and
        // nothing is stored.
        if (storeController == null || item == null) {
            callback(false);
            return;
        }
        // Only one callback is held, so a second purchase before the first answers replaces it.
        buyCallback = callback;
        storeController.InitiatePurchase(item.CurrentStoreId);
    }

    public void RestorePurchases() {
        if (storeExtensions == null) {
            return;
        }
        storeExtensions.GetExtension<IGooglePlayStoreExtensions>().RestoreTransactions(result => {
            Debug.Log("[IAPManager] Restore finished: " + result);
        });
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
        storeController = controller;
        storeExtensions = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error) {
        Debug.Log("[IAPManager] Store init failed: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {
        var item = iapSettings.GetBuyItemData(e.purchasedProduct.definition.id);
        if (item != null && item.buyItemType == EBuyItemType.RemoveAds) {
            GameData.Instance.DisableAds();
            GameData.Instance.Save();
        }
        Debug.Log("[IAPManager] Purchased " + e.purchasedProduct.definition.id);
        Answer(true);
        // Complete tells Unity IAP the purchase is finished, so it is not delivered for processing
        // again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason) {
        Debug.Log("[IAPManager] Purchase failed: " + product.definition.id + " " + reason);
        Answer(false);
    }

    void Answer(bool isSuccess) {
        // Cleared before the call, so a purchase event with no pending request, such as one
        // replayed by a restore, answers nobody.
        var callback = buyCallback;
        buyCallback = null;
        if (callback != null) callback(isSuccess);
    }
}
