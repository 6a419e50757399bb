/*
 * Singleton that runs the UI. It lazily instantiates window prefabs listed in ScreensSettings,
 * caches one per EScreenType, and keeps a stack in which only the top window is shown. Awake
 * subscribes to GameManager state changes, and OnGameControlStateChange maps each change to hiding
 * and showing screens and the HUD. The gameplay HUD and the waiting overlay live under their own
 * roots, outside the stack. Static entry points act through Instance and do nothing before the
 * first Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using DG.Tweening;
using UniRx;
using System;
using UnityEngine.Purchasing;
using System.Security.Cryptography;
using UnityEngine.UI;

public class UIManager : MonoBehaviour{

    /// <summary>
    /// Set only by the first UIManager to run Awake; later instances leave it unchanged and do not
    /// subscribe.
    /// </summary>
    static UIManager instance;

    [SerializeField]
    GameObject screensRoot;
    [SerializeField]
    GameObject hudRoot;
    [SerializeField]
    GameObject waitingRoot;
    [SerializeField]
    ScreensSettings screensSettings;
    [SerializeField]
    GamePlayControl gamePlay;
    [SerializeField]
    GameManager gameManager;
    [Inject]
    LevelProgressControl progressControl;

    GamePlayUI gamePlayHUD;
    WindowUI currentScreen;
    WindowUI waitingScreen;
    /// <summary>
    /// Cache of created windows by type; entries are never removed, so each window is built once
    /// and then reused.
    /// </summary>
    Dictionary<EScreenType, WindowUI> instantiatedScreens = new Dictionary<EScreenType, WindowUI>();
    /// <summary>
    /// Navigation order, with the last element on top; windows below the top have already been
    /// hidden by ShowScreen.
    /// </summary>
    List<WindowUI> screenStack = new List<WindowUI>();
    /// <summary>
    /// Holds 1.33 until Awake replaces it with height divided by width.
    /// </summary>
    float currentAspectRatio = 1.33f;

    public static UIManager Instance { get { return instance; } }

    public LevelProgressControl ProgressControl {
        get { return progressControl; }
    }

    public GamePlayControl GamePlay {
        get { return gamePlay; }
    }

    public WindowUI TopScreen {
        get {
            if (screenStack.Count > 0) {
                return screenStack[screenStack.Count - 1];
            }
            return null;
        }
    }

    public GamePlayUI GamePlayHUD {
        get { return gamePlayHUD; }
    }

    public GameObject ScreensRoot {
        get { return screensRoot; }
    }

    public float CurrentAspectRatio {
        get { return currentAspectRatio; }
    }

    public bool IsNarrowScreen {
        // The ratio is height over width, so taller screens give larger values; for 1080x1920 it
        // is 1920/1080, about 1.78.
        get { return currentAspectRatio > Constants.SCREEN_ASPECT_RATIO_LIMIT; }
    }

    void Awake() {
        if (null == Instance) {
            instance = this;
            // Every GameManager state change is routed to OnGameControlStateChange; gameplay state
            // changes reach an empty handler.
            gameManager.StateChangeAsObservable().Subscribe(OnGameControlStateChange);
            gamePlay.StateChangeAsObservable().Subscribe(OnGamePlayStateChange);
            Debug.LogFormat(Screen.currentResolution.ToString());
            Debug.LogFormat(Screen.width.ToString() + "   " + Screen.height.ToString());
            currentAspectRatio = (float)Screen.height / Screen.width;
        }
    }

    void Start() {
        // Logs the name and index of each active Transform under the game-over UI, including its
        // root, plus the text of those named Title, Text or text; those objects must carry a Text
        // component.
        var children = GameOverUI.Instance.transform.GetComponentsInChildren<Transform>();
        for (int i = 0; i < children.Length; i++) {
            var obj = children[i];
            Debug.Log("UIManager=主页="+  obj.name + "=i="+ i);
            if(obj.name == "Title"){
                Debug.Log(obj.GetComponent<Text>().text);
            }
            if(obj.name == "Text"){
                Debug.Log(obj.GetComponent<Text>().text);
            }
            if(obj.name == "text"){
                Debug.Log(obj.GetComponent<Text>().text);
            }
        }
    }

    public static void ShowWaitingScreen() {
        if (null != Instance) {
            if (null == Instance.waitingScreen) {
                // The waiting overlay is created once under waitingRoot and is kept out of the
                // stack and the cache, so showing it covers the current window without hiding it.
                var screenData = Instance.screensSettings.screensPrefabs.Find((x) => x.screenType == EScreenType.WaitingScreen);
                if (null != screenData && null != screenData.screenPrefab) {
                    var obj = Instantiate(screenData.screenPrefab, Instance.waitingRoot.transform, false);
                    var screen = obj.GetComponent<WindowUI>();
                    screen.transform.SetParent(Instance.waitingRoot.transform);
                    Instance.waitingScreen = screen;
                }
            }
            if (null != Instance.waitingScreen) {
                Instance.waitingScreen.Show();
            }
        }
    }
    public static void HideWaitingScreen() {
        if (null != Instance && null != Instance.waitingScreen) {
            Instance.waitingScreen.Hide();
        }
    }
    /// <summary>
    /// Takes the window from the cache or creates it, hides the current top, then pushes the new
    /// window and shows it. A window already on the stack is pushed a second time rather than
    /// moved. Returns null when there is no instance or no prefab is configured for the type.
    /// </summary>
    public static WindowUI ShowScreen(EScreenType screenType) {
        if (null != Instance) {
            WindowUI screen;
            if (Instance.instantiatedScreens.ContainsKey(screenType)) {
                screen = Instance.instantiatedScreens[screenType];
            } else {
                screen = Instance.CreateScreen(screenType);
            }
            if (null != screen) {
                if (null != Instance.TopScreen) {
                    Instance.TopScreen.Hide();
                }
                Instance.screenStack.Add(screen);
                screen.Show();

                // Logs every active child name, plus the text of children named Title or Text.
                var children = screen.transform.GetComponentsInChildren<Transform>();
                for (int i = 0; i < children.Length; i++)
                {
                    var obj = children[i];
                    Debug.Log("展示窗口="+  obj.name + "=i="+ i);
                    if(obj.name == "Title"){
                        Debug.Log(obj.GetComponent<Text>().text);
                    }
                    if(obj.name == "Text"){
                        Debug.Log(obj.GetComponent<Text>().text);
                    }
                    
                }
                
                return screen;
            }
        }
        return null;
    }
    public static void HideScreen(EScreenType screenType) {
        if (null != Instance) {
            // Removes the first matching entry from any depth and does not reveal the window
            // beneath it. If that entry was the top, nothing is shown until the next ShowScreen or
            // GoBack.
            var screen = Instance.screenStack.Find((x) => x.ScreenType == screenType);
            if (null != screen) {
                screen.Hide();
                Instance.screenStack.Remove(screen);
            }
        }
    }
    /// <summary>
    /// Pops the top window and shows the one below it. For example, a stack of [MainMenu, Settings]
    /// hides and removes Settings, then shows MainMenu again.
    /// </summary>
    public static void GoBack() {
        if (null != Instance && Instance.screenStack.Count > 0) {

            if (null != Instance.TopScreen) {
            
                var children = Instance.TopScreen.transform.GetComponentsInChildren<Transform>();
                for (int i = 0; i < children.Length; i++){
                    var obj = children[i];
                    Debug.Log("返回主界面="+  obj.name + "=i="+ i);
                    if(obj.name == "Title"){
                        Debug.Log(obj.GetComponent<Text>().text);
                    }
                    if(obj.name == "Text"){
                        Debug.Log(obj.GetComponent<Text>().text);
                    }
                    if(obj.name == "text"){
                        Debug.Log(obj.GetComponent<Text>().text);
                    }
                }
            
                Instance.TopScreen.Hide();
                // TopScreen is read again after Hide; the list is unchanged until this Remove, so
                // the same window is removed.
                Instance.screenStack.Remove(Instance.TopScreen);
            }

            // After the pop, TopScreen is the new last element, or null when the stack is empty.
            if (null != Instance.TopScreen) {
                Instance.TopScreen.Show();
            }
        }
    }
    public static void HideAllScreens() {
        if (null != Instance && Instance.screenStack.Count > 0) {
            // Only the top needs hiding, because ShowScreen hid every lower window when it pushed
            // over it.
            if (null != Instance.TopScreen) {
                Instance.TopScreen.Hide();
            }
            EmptyStack();
        }
    }
    /// <summary>
    /// Clears the stack without hiding anything; the windows stay in the cache.
    /// </summary>
    public static void EmptyStack() {
        if (null != Instance) {
            Instance.screenStack.Clear();
        }
    }
    /// <summary>
    /// Hides the HUD and the game-over window through ForceHide, which skips events and animation;
    /// the game-over window is touched only if it was created.
    /// </summary>
    private void ForceHideAll() {
        if (gamePlayHUD != null) {
            gamePlayHUD.ForceHide();
        }

        if (instantiatedScreens.ContainsKey(EScreenType.GameOverScreen)) {
            instantiatedScreens[EScreenType.GameOverScreen].ForceHide();
        }
    }

    /// <summary>
    /// A loss shows SecondChanceScreen immediately when GameManager wants a revive, otherwise
    /// GameOverScreen. A win waits in ShowDelayedGameOver first, so every path ends on a
    /// finish-related window.
    /// </summary>
    public void LevelFinishShow() {
        if (!gamePlay.IsWon) {
            if (gameManager.NeedRevive) {
                ShowScreen(EScreenType.SecondChanceScreen);
            } else {
                ShowScreen(EScreenType.GameOverScreen);
            }

        } else {
            StartCoroutine(ShowDelayedGameOver());
        }
    }

    IEnumerator ShowDelayedGameOver() {
        yield return new WaitForSeconds(.5f);
        // IsWon is checked again after the half-second wait, and GemsReward is credited only if
        // the win still stands.
        if (gamePlay.IsWon) {
            GameData.Instance.AddGems(GameManager.Instance.GemsReward);
        }

        ShowScreen(EScreenType.GameOverScreen);
    }

    public void GamePlayHUDShow() {
        // The HUD is instantiated on first show and reused after that.
        if (gamePlayHUD == null) {
            gamePlayHUD = CreateHUD();
        }
        gamePlayHUD.Show();
    }

    public void GamePlayHUDHide() {
        if (gamePlayHUD != null) {
            gamePlayHUD.Hide();
        }
    }

    void OnGameControlStateChange(GameManager.StateChange status) {
        Debug.Log("[UIM] GameControl listen change: " + status.newState + " old:" + status.oldState);

        // The old state is handled first, then the new one. MainMenu to GamePlay hides all
        // screens, then shows the HUD. GamePlay to GameFinish leaves the HUD up and runs
        // LevelFinishShow. GameFinish to MainMenu hides the HUD and all screens, then shows the
        // main menu.
        switch (status.oldState) {
            case GameManager.State.MainMenu:
                HideAllScreens();
                break;
            case GameManager.State.GamePlay:
                break;
            case GameManager.State.GameFinish:
                GamePlayHUDHide();
                HideAllScreens();
                break;
        }

        switch (status.newState) {
            case GameManager.State.MainMenu:
                ShowScreen(EScreenType.MainMenuScreen);
                break;
            case GameManager.State.GamePlay:
                GamePlayHUDShow();
                break;
            case GameManager.State.GameFinish:
                LevelFinishShow();
                break;
        }

    }

    void OnGamePlayStateChange(GamePlayControl.StateChange newState) {
    }

    WindowUI CreateScreen(EScreenType screenType) {

        // Returns null for a type that is already cached, which also keeps Dictionary.Add from
        // throwing on a duplicate key; ShowScreen checks the cache before calling this.
        if (!instantiatedScreens.ContainsKey(screenType)) {
            var screenData = screensSettings.screensPrefabs.Find((x) => x.screenType == screenType);
            if (null != screenData && screenData.screenPrefab != null) {
                // The false argument keeps the prefab's local layout under screensRoot instead of
                // preserving its world position.
                var obj = Instantiate(screenData.screenPrefab, screensRoot.transform, false);
                var screen = obj.GetComponent<WindowUI>();
                screen.transform.SetParent(screensRoot.transform);
                instantiatedScreens.Add(screenType, screen);

                return screen;
            }
        }
        return null;

    }

    GamePlayUI CreateHUD() {
        // Returns null when the HUD already exists or hudPrefab is unset, so callers go through
        // GamePlayHUDShow, which keeps the existing instance.
        if (gamePlayHUD == null) {

            // instantiate hud screen prefab

            if (null != screensSettings.hudPrefab) {
                var obj = Instantiate(screensSettings.hudPrefab, hudRoot.transform, false);
                if (null != obj) {
                    var ui = obj.GetComponent<GamePlayUI>();
                    obj.transform.SetParent(hudRoot.transform);
                    gamePlayHUD = ui;
                    return gamePlayHUD;
                }
            }
        }
        return null;
    }

    //监听退按钮退出游戏

    private void Update()
    {
         // On Android, Unity reports the hardware back button as Escape, so pressing back also
         // quits.
         if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

}
