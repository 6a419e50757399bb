/// <summary>
/// Kinds of store product; IAPManager turns off ads for RemoveAds.
/// </summary>
public enum EBuyItemType {
    RemoveAds
}
