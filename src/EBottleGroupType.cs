/// <summary>
/// How a bottle is unlocked in the shop.
/// </summary>
public enum EBottleGroupType {
    Unknown,
    ForCurrency,
    ForAds,
    Premium
}
