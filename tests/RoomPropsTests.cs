/*
 * Checks each room prop's effect once the bottle meets it. Each test loads a chosen level, kicks
 * the bottle and steps until it lands. It then checks the bottle's position or parent, the prop's
 * rigidbodies and materials, the audio and the log. Deactivating a room is used to check that its
 * props return to their starting state.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using Xunit;

/// <summary>The props of the rooms, as the bottle meets them.</summary>
public class RoomPropsTests {
    /// <summary>
    /// Being a property, this is read again on every use, so it points to the bottle of the most
    /// recently loaded scene.
    /// </summary>
    static BottleControl Bottle => BottleControl.Instance;

    /// <summary>Plays a random level (5: fan, fan, toaster; 14: skateboard, plain) and kicks once.</summary>
    static void KickInLevel(int level) {
        // The level is set in the setup callback, before the scene is built, so WorldControl
        // builds that level's rooms.
        Scene.Load(data => data.CurrentLevel = level);
        Scene.Click("PlayButton");
        Bottle.Kick();
    }

    [Fact]
    public void TheFanBlowsTheBottleForwardWhileInReach() {
        // Level 5 opens with a fan, and the first landing is expected inside its reach.
        KickInLevel(5);
        Scene.PlayUntil(() => !Bottle.IsInAir);
        Assert.Contains("Fan catched player bottle", Scene.Log.ToString());
        // Over the next half second the bottle's x must keep growing past its landing x, and the
        // fan's sound must be playing.
        float landed = Bottle.transform.position.x;
        Host.Run(0.5f);
        Assert.True(Bottle.transform.position.x > landed);
        Assert.True(MasterAudio.IsPlaying("ventilator"));
    }

    [Fact]
    public void TheToasterLaunchesItsToastsAndTheKickingToasterRelaunchesTheBottle() {
        // Loaded by hand instead of through KickInLevel, because the toast's start position must
        // be read before the kick.
        Scene.Load(data => data.CurrentLevel = 2);
        Scene.Click("PlayButton");
        var toast = Scene.Find<Rigidbody>("Toast1");
        var start = toast.transform.localPosition;
        Bottle.Kick();
        Scene.PlayUntil(() => !Bottle.IsInAir);
        // One extra frame after landing lets the toaster's reaction take effect. The toast is then
        // non-kinematic and above its start height.
        Host.Step();
        Assert.False(toast.isKinematic);
        Assert.True(toast.transform.localPosition.y > start.y);
        // Once the toast starts falling, its layer is expected to switch to Default.
        Scene.PlayUntil(() => toast.velocity.y < 0);
        Host.Step();
        Assert.Equal(LayerMask.NameToLayer("Default"), toast.gameObject.layer);

        Bottle.Kick();
        // Waits at most 1.5 s for three log lines containing "Kick 1"; the bottle must still be
        // airborne when the wait ends.
        Scene.PlayUntil(() => Scene.Log.ToString().Split('\n').Count(l => l.Contains("Kick 1")) == 3, 1.5f);
        Assert.True(Bottle.IsInAir);

        // Turning the room off must put the toast back at its start position, kinematic and at
        // rest.
        WorldControl.Instance.Rooms[1].gameObject.SetActive(false);
        Assert.Equal(start, toast.transform.localPosition);
        Assert.True(toast.isKinematic);
        Assert.Equal(Vector3.zero, toast.velocity);
    }

    [Fact]
    public void TheSkateboardCarriesTheBottle() {
        // Level 14 begins with the skateboard.
        KickInLevel(14);
        Scene.PlayUntil(() => !Bottle.IsInAir);
        float landed = Bottle.transform.position.x;
        // After 1.2 s of riding, the bottle is about 3 units past its landing x (checked to one
        // decimal), and the rolling sound has been stopped.
        Host.Run(1.2f);
        Assert.Equal(landed + 3f, Bottle.transform.position.x, 1);
        Assert.Contains("[MasterAudio] stop skateboard_rolling", Scene.Log.ToString());
        // Within 0.3 s of a kick, the bottle must no longer be parented to the board.
        Bottle.Kick();
        Host.Run(0.3f);
        Assert.Null(Bottle.transform.parent);
    }

    [Fact]
    public void FirstLevelPropsMoveScrollOffsetAndReset() {
        Scene.Load();
        var horizontal = Scene.Find<Transform>("HorizontalShelf");
        var vertical = Scene.Find<Transform>("VerticalShelf");
        var tv = Scene.Find<Renderer>("TvScreen").material;
        var plant = Scene.Find<Transform>("Plant").localPosition;
        var h0 = horizontal.position;
        var v0 = vertical.position;
        var offset = tv.mainTextureOffset;
        // After one second, the horizontal shelf has moved in x and the vertical shelf in y.
        Host.Run(1f);
        Assert.NotEqual(h0.x, horizontal.position.x);
        Assert.NotEqual(v0.y, vertical.position.y);
        // A board set off its shelf keeps that offset across the axis it does not move along.
        horizontal.localPosition = new Vector3(0f, 0.5f, 0.2f);
        vertical.localPosition = new Vector3(0.3f, 0f, 0.2f);
        // Init is called after the manual placement. The checks then expect each mover to keep the
        // offsets off its own axis, to four digits.
        horizontal.GetComponent<HorizontalMover>().Init();
        vertical.GetComponent<VerticalMover>().Init();
        Host.Run(0.5f);
        Assert.Equal(0.5f, horizontal.localPosition.y, 4);
        Assert.Equal(0.2f, horizontal.localPosition.z, 4);
        Assert.Equal(0.3f, vertical.localPosition.x, 4);
        Assert.Equal(0.2f, vertical.localPosition.z, 4);
        // The TV texture has scrolled. The plant's x sits between 8.5 and 9.5 but is not exactly
        // 9.
        Assert.NotEqual(offset, tv.mainTextureOffset);
        Assert.InRange(plant.x, 8.5f, 9.5f);
        Assert.NotEqual(9f, plant.x);

        var lamp = Scene.Find<Light>("LampLight");
        var microwave = Scene.Find<MeshRenderer>("MicrowaveFloor");
        Scene.Click("PlayButton");
        Bottle.Kick();
        Scene.PlayUntil(() => !Bottle.IsInAir);
        // The first landing turns the lamp on.
        Assert.True(lamp.enabled);
        Bottle.Kick();
        Scene.PlayUntil(() => !Bottle.IsInAir);
        // The second landing switches the microwave to its On material, and the next kick switches
        // it back to Off within 0.2 s.
        Assert.Equal("MicrowaveOn", microwave.sharedMaterial.name);
        Bottle.Kick();
        Host.Run(0.2f);
        Assert.Equal("MicrowaveOff", microwave.sharedMaterial.name);

        // Deactivating the room turns the lamp off again.
        WorldControl.Instance.Rooms[1].gameObject.SetActive(false);
        Assert.False(lamp.enabled);
    }

    [Fact]
    public void APremiumBottleSparklesOnlyInTheAirAndCheckpointsAnimate() {
        Scene.Load(data => data.CurrentLevel = 3);
        GameData.Instance.CurrentBottle = EBottleType.BottlePremium1;
        // One frame lets the bottle choice take effect before the sparks are looked up.
        Host.Step();
        var sparks = Bottle.GetComponentInChildren<ParticleSystem>();
        Assert.False(sparks.isPlaying);
        Scene.Click("PlayButton");
        // Over five jumps, the sparks must play only while the bottle is in the air.
        for (int i = 0; i < 5; i++) {
            Bottle.Kick();
            Host.Step();
            Assert.True(sparks.isPlaying);
            Scene.PlayUntil(() => !Bottle.IsInAir);
            Host.Step();
            Assert.False(sparks.isPlaying);
        }
        Assert.Contains(WorldControl.Instance.Rooms[2].GetComponentsInChildren<Animator>(), a => a.firedTriggers.Contains("Use"));
    }
}
