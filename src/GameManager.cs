/*
 * Moves the game between main menu, play and finish, and publishes each switch as an old/new pair
 * through a UniRx subject. Preparing a level runs WorldControl.SetupScene and then
 * GamePlayControl.PrepareLevel. Starting hands play to GamePlayControl, and its Finished state is
 * the only thing that moves this manager to GameFinish. Restart and next prepare the level again,
 * revive puts the bottle back, and a per-level flag limits the second chance to one.
 */
using System;
using DarkTonic.MasterAudio;
using UniRx;
using UnityEngine;

/// <summary>
/// The game's states: the main menu, a level being played, and the level's end. UIManager follows
/// them through StateChangeAsObservable.
/// </summary>
public class GameManager : MonoBehaviour {
    public enum State {
        MainMenu,
        GamePlay,
        GameFinish
    }

    public struct StateChange {
        public State oldState;
        public State newState;
    }

    public static GameManager Instance { get; private set; }

    [SerializeField]
    WorldControl world;
    [SerializeField]
    GamePlayControl gamePlay;
    [SerializeField]
    int gemsReward = 50;
    [SerializeField]
    string loudspeakerSound = "loudspeaker";

    /// <summary>
    /// A Subject keeps no last value, so subscribers only see changes made after they subscribe,
    /// and each change reaches them at once.
    /// </summary>
    Subject<StateChange> stateChange = new Subject<StateChange>();
    bool revivedThisLevel;

    public State CurrentState { get; private set; }
    public int SessionGamesPlayed { get; set; }
    public int GemsReward { get { return gemsReward; } }

    /// <summary>
    /// A lost level offers a second chance once, when revive is on.
    /// </summary>
    public bool NeedRevive {
        // False while revive is off in settings, and after one revive until PrepareLevel clears
        // the flag.
        get { return GameSettings.Instance.ReviveEnabled && !revivedThisLevel; }
    }

    public IObservable<StateChange> StateChangeAsObservable() {
        return stateChange;
    }

    void Awake() {
        Instance = this;
        GdprUI.OnConsentDialogShownEvent += OnConsentDialogShown;
        gamePlay.StateChangeAsObservable().Subscribe(OnGamePlayStateChange);
    }

    void OnDestroy() {
        GdprUI.OnConsentDialogShownEvent -= OnConsentDialogShown;
    }

    void Start() {
        PrepareLevel();
        // CurrentState already defaults to MainMenu, so this first change reports MainMenu to
        // MainMenu; subscribers still receive it.
        SetState(State.MainMenu);
        if (GameData.Instance.ConsentDialogShown) {
            GdprWarning.Instance.Hide();
        } else {
            GdprWarning.Instance.Show();
        }
    }

    void OnConsentDialogShown() {
        GameData.Instance.ConsentDialogShown = true;
        GameData.Instance.Save();
    }

    void OnGamePlayStateChange(GamePlayControl.StateChange change) {
        if (change.newState == GamePlayControl.State.Finished) {
            SetState(State.GameFinish);
        }
    }

    void SetState(State newState) {
        // The old state is read before the assignment, so observers get the pair, for example
        // GamePlay to GameFinish.
        var change = new StateChange { oldState = CurrentState, newState = newState };
        CurrentState = newState;
        stateChange.OnNext(change);
    }

    void PrepareLevel() {
        revivedThisLevel = false;
        world.SetupScene();
        gamePlay.PrepareLevel();
    }

    public void StartGame() {
        GameTitle.Instance.Hide();
        gamePlay.StartLevel();
        SetState(State.GamePlay);
    }

    public void LevelNext() {
        // Unlike restart, advancing stops at the main menu instead of starting play; the raised
        // level is saved before the scene is rebuilt.
        GameData.Instance.CurrentLevel++;
        GameData.Instance.Save();
        PrepareLevel();
        SetState(State.MainMenu);
    }

    public void LevelRestart() {
        // PrepareLevel clears the revive flag, so a restarted level offers the second chance
        // again.
        PrepareLevel();
        StartGame();
    }

    /// <summary>
    /// Play goes on from the last checkpoint the bottle passed.
    /// </summary>
    public void LevelRevive() {
        // Set before play resumes, so NeedRevive is false and a second loss in this level goes
        // straight to the end.
        revivedThisLevel = true;
        world.ReviveLevel();
        gamePlay.ReviveLevel();
        StartGame();
    }

    public void PlayLoudspeaker() {
        MasterAudio.PlaySoundAndForget(loudspeakerSound);
    }
}
