public static class Constants {
    /// <summary>
    /// Height over width above which a screen counts as narrow (taller than 16:9).
    /// </summary>
    public const float SCREEN_ASPECT_RATIO_LIMIT = 1.8f;

    /// <summary>
    /// Gems taken by one random unlock in the shop.
    /// </summary>
    public const int SHP_MONEY_FOR_RANDOM_UNLOCK = 1000;

    /// <summary>
    /// Videos to watch before an ads bottle unlocks.
    /// </summary>
    public const int SHP_ADS_COUNT_FOR_UNLOCK = 3;

    public const string PRIVACY_POLICY_URL = "https://example.com/privacy-policy";
    public const string SUBSCRIPTION_TERMS_URL = "https://example.com/subscription-terms";
}
