/*
 * Holds purchasable items with lookups by item type or by string id. A string id can match either
 * the in-game id or the store id.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BuyItemData {
    public EBuyItemType buyItemType;
    public string ingameID;
    public string androidId;
    public string iosId;
    public bool isConsumable;
    public bool isSubscription;
    public string description;

    public string CurrentStoreId {
        get {
            // Returns androidId on every platform; iosId is never read here.
            return androidId;
        }
    }

}

[CreateAssetMenu(fileName = "IAPSettings", menuName = "Create IAP settings")]
public class IAPSettings : ScriptableObject {
    public List<BuyItemData> buyItems;
    public BuyItemData GetBuyItemData(EBuyItemType type) {
        BuyItemData buyItemData = buyItems.Find(x => x.buyItemType == type);
        return buyItemData;
    }

    public BuyItemData GetBuyItemData(string id) {
        // The first item in list order whose in-game or store id matches is returned, or null.
        BuyItemData buyItemData = buyItems.Find(x => x.ingameID == id || x.CurrentStoreId == id);
        return buyItemData;
    }

    public bool IsSubscriptionBuyItem(string id) {
        BuyItemData buyItemData = buyItems.Find(x => x.ingameID == id || x.CurrentStoreId == id);
        // An unknown id gives false instead of null.
        return buyItemData != null && buyItemData.isSubscription;
    }
}
