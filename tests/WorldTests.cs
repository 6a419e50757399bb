/*
 * Checks how WorldControl lays out a level's rooms and where a revive puts the checkpoint. Each
 * test loads a level, then compares room names, start and end points, and the LastCheckpoint
 * chosen by ReviveLevel for a given bottle position.
 */
using UnityEngine;
using Xunit;

/// <summary>WorldControl's room chaining, random levels and the checkpoint a revive returns to.</summary>
public class WorldTests {
    /// <summary>
    /// Each room must start exactly at the previous room's end point; with fewer than two rooms
    /// there is nothing to compare.
    /// </summary>
    static void AssertChained() {
        var rooms = WorldControl.Instance.Rooms;
        for (int i = 1; i < rooms.Count; i++)
            Assert.Equal(rooms[i - 1].EndPointPos, rooms[i].startPoint.position);
    }

    [Fact]
    public void AFixedLevelIsItsRoomBetweenEmptyRoomsWithTheFinishInIt() {
        Scene.Load();
        var rooms = WorldControl.Instance.Rooms;
        // The default level is its props room between two empty rooms, and it holds the finish.
        Assert.Equal(new[] { "EmptyRoom(Clone)", "PropsRoom(Clone)", "EmptyRoom(Clone)" }, rooms.Select(r => r.name));
        AssertChained();
        Assert.NotNull(rooms[1].GetComponentInChildren<FinishTrigger>());
        // The checkpoint starts at the props room's spawn point. That spawn marker is inactive
        // while the next room's is active.
        Assert.Equal(rooms[1].SpawnPointPos, WorldControl.Instance.LastCheckpoint);
        Assert.False(rooms[1].spawnPoint.gameObject.activeSelf);
        Assert.True(rooms[2].spawnPoint.gameObject.activeSelf);
    }

    [Fact]
    public void LevelsPastTheFixedRoomsFollowTheRandomLevelsFile() {
        // Level 5 is past the fixed rooms, so it comes from the random levels file of 300 entries;
        // its finish is in the fifth room.
        Scene.Load(data => data.CurrentLevel = 5);
        Assert.Equal(300, WorldControl.Instance.RandomLevelsCount);
        var rooms = WorldControl.Instance.Rooms;
        Assert.Equal(new[] { "EmptyRoom(Clone)", "FanRoom(Clone)", "FanRoom(Clone)", "ToasterRoom(Clone)", "FinishRoom(Clone)", "EmptyRoom(Clone)" },
            rooms.Select(r => r.name));
        AssertChained();
        Assert.NotNull(rooms[4].GetComponentInChildren<FinishTrigger>());
        Assert.Equal(WorldControl.SceneType.Random, WorldControl.Instance.CurrentSceneType);
    }

    [Fact]
    public void AReviveReturnsToTheLastSavePointOrSpawnPointPassed() {
        Scene.Load(data => data.CurrentLevel = 5);
        var bottle = BottleControl.Instance.transform;
        var fanRoom = WorldControl.Instance.Rooms[2];
        // Two units past the first fan room's spawn point, a revive sets the checkpoint back to
        // that spawn point.
        bottle.position = fanRoom.SpawnPointPos + new Vector3(2f, 0f, 0f);
        WorldControl.Instance.ReviveLevel();
        Assert.Equal(WorldControl.Instance.Rooms[2].SpawnPointPos, WorldControl.Instance.LastCheckpoint);

        Scene.Load();
        var props = WorldControl.Instance.Rooms[1];
        bottle = BottleControl.Instance.transform;
        // Half a unit short of the second save point, the last point passed is the first save
        // point.
        bottle.position = props.savePoints[1].position - new Vector3(0.5f, 0f, 0f);
        WorldControl.Instance.ReviveLevel();
        Assert.Equal(WorldControl.Instance.Rooms[1].savePoints[0].position, WorldControl.Instance.LastCheckpoint);

        // Past the spawn point but behind the room's first save point.
        bottle.position = WorldControl.Instance.Rooms[1].savePoints[0].position - new Vector3(0.5f, 0f, 0f);
        // Short of every save point, the revive falls back to the room's spawn point.
        WorldControl.Instance.ReviveLevel();
        Assert.Equal(WorldControl.Instance.Rooms[1].SpawnPointPos, WorldControl.Instance.LastCheckpoint);
    }
}
