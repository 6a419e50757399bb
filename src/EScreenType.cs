/// <summary>
/// Names each screen the UI can show, main menu through waiting.
/// </summary>
public enum EScreenType {
    MainMenuScreen,
    ShopScreen,
    GameOverScreen,
    SecondChanceScreen,
    VipScreen,
    GdprScreen,
    WaitingScreen
}
