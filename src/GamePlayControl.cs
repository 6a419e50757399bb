/*
 * Runs one level's play through Idle, Play and Finished, and publishes each switch as an old/new
 * pair; GameManager listens for Finished. PrepareLevel places the bottle at the world's last
 * checkpoint and goes Idle, StartLevel moves to Play, and FinishLevel or LoseLevel end play with
 * IsWon set.
 */
using System;
using UniRx;
using UnityEngine;

/// <summary>
/// One level's play: the bottle is placed at the world's last checkpoint, the finish wins and a fall
/// loses.
/// </summary>
public class GamePlayControl : MonoBehaviour {
    public enum State {
        Idle,
        Play,
        Finished
    }

    public struct StateChange {
        public State oldState;
        public State newState;
    }

    public static GamePlayControl Instance { get; private set; }

    [SerializeField]
    BottleControl bottle;
    [SerializeField]
    WorldControl world;
    [SerializeField]
    LevelProgressControl progressControl;

    Subject<StateChange> stateChange = new Subject<StateChange>();

    public State CurrentState { get; private set; }
    public bool IsWon { get; private set; }
    /// <summary>
    /// BottleControl reads this before it kicks, so taps are ignored while the level is Idle or
    /// Finished.
    /// </summary>
    public bool IsPlaying { get { return CurrentState == State.Play; } }

    public LevelProgressControl ProgressControl {
        get { return progressControl; }
    }

    public IObservable<StateChange> StateChangeAsObservable() {
        return stateChange;
    }

    void Awake() {
        Instance = this;
    }

    void SetState(State newState) {
        var change = new StateChange { oldState = CurrentState, newState = newState };
        CurrentState = newState;
        stateChange.OnNext(change);
    }

    public void PrepareLevel() {
        IsWon = false;
        bottle.PlaceAt(world.LastCheckpoint);
        SetState(State.Idle);
    }

    public void StartLevel() {
        SetState(State.Play);
    }

    /// <summary>
    /// No state is set here; GameManager.LevelRevive follows with StartGame, whose StartLevel
    /// returns to Play.
    /// </summary>
    public void ReviveLevel() {
        IsWon = false;
        bottle.PlaceAt(world.LastCheckpoint);
    }

    public void FinishLevel() {
        // This guard allows only one Finished per play: a later fall or a repeated call can't
        // change IsWon or emit again.
        if (!IsPlaying) {
            return;
        }
        IsWon = true;
        SetState(State.Finished);
    }

    public void LoseLevel() {
        if (!IsPlaying) {
            return;
        }
        IsWon = false;
        SetState(State.Finished);
    }
}
