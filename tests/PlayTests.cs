/*
 * Checks a level's outcomes by driving the scene inside the test process. Each test starts with
 * Scene.Load, which gives a fresh save and a rebuilt scene. It then clicks, kicks or taps,
 * advances simulated time with Host.Run, Host.Step or Scene.PlayUntil, and asserts on the states
 * of GamePlayControl, GameManager and UIManager. Because of this shared singleton state, tests
 * assume they run one at a time.
 */
using UnityEngine;
using Xunit;

/// <summary>A level's win and loss, the second chance and the restart.</summary>
public class PlayTests {
    /// <summary>
    /// Asserts that play really started, so a later failure can't be caused by a Play button that
    /// did nothing.
    /// </summary>
    static void PlayLevel() {
        Scene.Click("PlayButton");
        Assert.True(GamePlayControl.Instance.IsPlaying);
    }

    [Fact]
    public void ALandingBeforeTheFlipEndsLosesButAnUprightOneStands() {
        Scene.Load();
        PlayLevel();
        var bottle = BottleControl.Instance;
        // With default settings the first kick is expected to land upright after one full turn
        // (FlipAngle 360), and the level keeps playing.
        bottle.Kick();
        Scene.PlayUntil(() => !bottle.IsInAir);
        Assert.True(GamePlayControl.Instance.IsPlaying);
        Assert.Equal(360f, bottle.FlipAngle);

        // An overshoot factor of 2 makes the next flip over-rotate. The landing is then logged as
        // tilted and the level finishes as a loss.
        bottle.SetOvershootKoeff(2f);
        bottle.Kick();
        Scene.PlayUntil(() => !bottle.IsInAir);
        Assert.Contains("Landed tilted", Scene.Log.ToString());
        Assert.Equal(GamePlayControl.State.Finished, GamePlayControl.Instance.CurrentState);
        Assert.False(GamePlayControl.Instance.IsWon);
    }

    [Fact]
    public void TheFinishWinsOnlyWhilePlayingAndPaysAfterHalfASecond() {
        Scene.Load();
        // Before the Play click, FinishLevel must not count as a win.
        GamePlayControl.Instance.FinishLevel();
        Assert.False(GamePlayControl.Instance.IsWon);
        PlayLevel();
        GamePlayControl.Instance.FinishLevel();
        Assert.True(GamePlayControl.Instance.IsWon);
        Assert.Equal(GameManager.State.GameFinish, GameManager.Instance.CurrentState);
        // A fresh save starts with 0 gems. At 0.4 s nothing is paid yet; by 0.6 s GemsReward has
        // arrived, so the payout falls between the two.
        Host.Run(0.4f);
        Assert.Equal(0, GameData.Instance.Gems);
        Host.Run(0.2f);
        Assert.Equal(GameManager.Instance.GemsReward, GameData.Instance.Gems);
        Assert.Equal(EScreenType.GameOverScreen, UIManager.Instance.TopScreen.ScreenType);
    }

    [Fact]
    public void TheSecondChanceRunsOutIntoGameOverAndATapRestarts() {
        Scene.Load();
        PlayLevel();
        // A first loss shows the second-chance screen. It gives way to game over once 3.1 seconds
        // have run.
        GamePlayControl.Instance.LoseLevel();
        Assert.Equal(EScreenType.SecondChanceScreen, UIManager.Instance.TopScreen.ScreenType);
        Host.Run(3.1f);
        Assert.Equal(EScreenType.GameOverScreen, UIManager.Instance.TopScreen.ScreenType);
        Assert.Contains("% 已完成", Scene.Find<UnityEngine.UI.Text>("Header").text);

        // On the game over screen a tap restarts play with no screen left on the stack, and the
        // bottle is back at the spawn point of room 1.
        Host.Tap();
        Assert.True(GamePlayControl.Instance.IsPlaying);
        Assert.Null(UIManager.Instance.TopScreen);
        Assert.Equal(WorldControl.Instance.Rooms[1].SpawnPointPos, BottleControl.Instance.transform.position);
    }

    [Fact]
    public void ARevivedLevelLostAgainGoesStraightToGameOver() {
        Scene.Load();
        PlayLevel();
        BottleControl.Instance.transform.position += new Vector3(3f, 0f, 0f);
        GamePlayControl.Instance.LoseLevel();
        Assert.True(GameManager.Instance.NeedRevive);
        // The rewarded video's end is sent as a message to the second-chance screen object by
        // name. Play then resumes and NeedRevive is cleared.
        Host.UnitySendMessage("SecondChanceScreen(Clone)", "RewardVideoCompleted", null);
        Assert.True(GamePlayControl.Instance.IsPlaying);
        Assert.False(GameManager.Instance.NeedRevive);
        // After a revive has been used, a second loss skips the second chance.
        GamePlayControl.Instance.LoseLevel();
        Assert.Equal(EScreenType.GameOverScreen, UIManager.Instance.TopScreen.ScreenType);
    }

    [Fact]
    public void ATapOnUIOrOutsidePlayDoesNotKick() {
        Scene.Load();
        // A tap before Play and a tap after a loss must both leave the bottle on the ground.
        Host.Tap();
        Assert.False(BottleControl.Instance.IsInAir);
        PlayLevel();
        GamePlayControl.Instance.LoseLevel();
        Host.Tap();
        Assert.False(BottleControl.Instance.IsInAir);
    }
}
