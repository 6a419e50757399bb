/// <summary>
/// Every bottle of the game: 18 for gems (two shop pages of 9, the Instagram one among them), the
/// bottles unlocked by watching videos, and the premium bottles.
/// </summary>
public enum EBottleType {
    BottleDefault,
    Bottle1,
    Bottle2,
    Bottle3,
    Bottle4,
    Bottle5,
    Bottle6,
    Bottle7,
    Bottle8,
    Bottle9,
    Bottle10,
    Bottle11,
    Bottle12,
    Bottle13,
    Bottle14,
    Bottle15,
    Bottle16,
    BottleInstagram,
    BottleAds1,
    BottleAds2,
    BottleAds3,
    BottleAds4,
    BottleAds5,
    BottleAds6,
    BottlePremium1,
    BottlePremium2,
    BottlePremium3
}
