/*
 * Builds the level as a chain of RoomDef instances laid end to end, each room's start point placed
 * on the previous room's end point. It starts and ends with an empty room. SetupScene picks a
 * fixed prefab per level while CurrentLevel is within roomsPrefabs, and otherwise a room-index
 * list loaded from RandomLevelsData. RestartLevel rebuilds the same kind of scene.
 * lastSpawnedPosition carries the join point between rooms, and ClearWorld resets it to the origin
 * before each build. ReviveLevel rebuilds the level and then chooses LastCheckpoint from the
 * bottle's position.
 */
using System.Collections.Generic;
using UnityEngine;
using PridaRio;
using DefaultCollection;

public class WorldControl : MonoBehaviour {
    public enum SceneType {
        Regular,
        Random
    }

    public static WorldControl Instance {
        get; private set;
    }

    [SerializeField]
    List<RoomDef> roomsPrefabs;

    [SerializeField]
    RandomRooms randomRooms;

    [SerializeField]
    GameObject emptyRoomPrefab;

    [SerializeField]
    RoomDef finishRoomPrefab;

    [SerializeField]
    Transform finishPrefab;

    [SerializeField]
    Transform titlePrefab;

    /// <summary>
    /// Read by CheckpointCreator when rooms attach their checkpoints.
    /// </summary>
    public Transform CheckpointPrefab;

    [SerializeField]
    float spawnDistanceAhead = 100f;
    [SerializeField]
    float despawnOffsetX;

    [SerializeField]
    Transform trackedObject;

    List<RandomLevel> randomLevels;
    public int RandomLevelsCount {
        get { return randomLevels.Count; }
    }
    public Vector3 LastCheckpoint{ get; private set; }

    float latestPoint = 0;
    /// <summary>
    /// Where the next room's start point will be placed; each added room moves it to that room's
    /// end point.
    /// </summary>
    Vector3 lastSpawnedPosition = new Vector3();

    public SceneType CurrentSceneType{ get; private set; }

    public List<RoomDef> RandomRoomsPrefabs{ get { return randomRooms.prefabs; } }
    public List<RoomDef> Rooms{ get; private set; }
    public Transform Title{ get; private set; }

    void Awake() {
        Instance = this;
        Rooms = new List<RoomDef>();

        randomLevels = RandomLevelsData.Load();
    }

    void AddEmptyRoom() {
        // emptyRoomPrefab must carry a RoomDef, because AddRoomWithoutPool looks one up.
        AddRoomWithoutPool(Instantiate(emptyRoomPrefab).transform);
    }

    void AddFinishRoom() {
        RoomDef room = Instantiate(finishRoomPrefab);
        AddFinish(room);

        AddRoomWithoutPool(room.transform);
    }

    void AddTitle(Vector3 spawnPosition) {
        if (null == Title) {
            Title = Instantiate(titlePrefab);
        }
        // The title goes one unit right of the spawn point's x, keeping its own y and z.
        Title.position = new Vector3(spawnPosition.x + 1, Title.position.y, Title.position.z);
    }

    void AddRoomWithoutPool(Transform room) {
        var roomDef = room.GetComponent<RoomDef>();
        // Example: with a join point of (0,0,0) and a startPoint at local (-5,0,0), the room sits
        // at (5,0,0); an endPoint at local (5,0,0) then puts the next join at (10,0,0).
        roomDef.PlaceOnPosition(lastSpawnedPosition);
        lastSpawnedPosition = roomDef.EndPointPos; //Write last spawned position.
        // The count is taken before the add, so the first room keeps its default, the second (the
        // first real room) hides its spawn point, and every later room shows it.
        if (Rooms.Count > 1) {
            roomDef.ShowSpawnPoint();
        } else if (Rooms.Count == 1) {
            roomDef.HideSpawnPoint();
        }
        Rooms.Add(roomDef);
    }

    void AddFinish(RoomDef room) {
        if (null != room.finishPos) {
            var finish = Instantiate(finishPrefab);
            // The finish is parented to the room, so ClearWorld destroys it along with that room.
            finish.parent = room.transform;
            finish.position = room.finishPos.position;
        } else {
            // With no finishPos, a separate finish room is appended right after this room.
            AddFinishRoom();
        }
    }

    public void SetupScene() {
        // Example: with 10 regular prefabs, levels 0 to 9 are Regular and level 10 onward is
        // Random.
        if (GameData.Instance.CurrentLevel < roomsPrefabs.Count) {
            CurrentSceneType = SceneType.Regular;
        } else {
            CurrentSceneType = SceneType.Random;
        }

        switch (CurrentSceneType) {
            case SceneType.Regular:
                SetupRegularScene();
                break;

            case SceneType.Random:
                SetupRandomScene();
                break;
        }
    }

    void SetupRegularScene() {
        ClearWorld();

        AddEmptyRoom();

        int level = GameData.Instance.CurrentLevel;
        // Clamps to the last prefab when RestartLevel runs with a level past the list.
        if (level >= roomsPrefabs.Count) {
            level = roomsPrefabs.Count - 1;
        }
        
        var roomDef = roomsPrefabs[level];
        RoomDef instantiated = Instantiate(roomDef);

        AddRoomWithoutPool(instantiated.transform);

        AddFinish(instantiated);

        AddEmptyRoom();

        // Rooms[0] is the leading empty room, so Rooms[1] is the level room and its spawn point is
        // the first checkpoint.
        LastCheckpoint = Rooms[1].SpawnPointPos;
        AddTitle(LastCheckpoint);

        GameTitle.Instance.Show();
    }

    void SetupRandomScene() {
        ClearWorld();

        AddEmptyRoom();

        // randomLevels is indexed by CurrentLevel itself, and each entry holds indexes into
        // randomRooms.prefabs.
        int[] indexes = randomLevels[GameData.Instance.CurrentLevel].roomsIndexes;

        for (var i = 0; i < indexes.Length; i++) {
            RoomDef roomDef = randomRooms.prefabs[indexes[i]];
            RoomDef instantiated = Instantiate(roomDef);

            AddRoomWithoutPool(instantiated.transform);


            // Only the last room in the list receives the finish.
            if (indexes.Length - 1 == i) {
                AddFinish(instantiated);
            }
        }

        AddEmptyRoom();

        LastCheckpoint = Rooms[1].SpawnPointPos;
        AddTitle(LastCheckpoint);

        GameTitle.Instance.Show();
    }

    public void RestartLevel() {
        switch (CurrentSceneType) {
            case SceneType.Regular:
                SetupRegularScene();
                break;

            case SceneType.Random:
                SetupRandomScene();
                break;
        }
    }

    public void ReviveLevel() {
        // The bottle's position is read after the rebuild; nothing here moves the bottle.
        RestartLevel();

        //Iterate through rooms - find one that player is ahead.
        //From that point, find checkpoint that player is already past throught.
        int i = 0;
        // Scans from the last room backwards and stops at the first room whose spawn x is behind
        // the bottle and which is allowed as a spawn room. Example: with spawn x values 0, 12, 25
        // and 40 and the bottle at x 30, index 3 is skipped and index 2 is chosen if its
        // canBeSpawnRoom is set.
        for (i = Rooms.Count - 1; i >= 0; i--) {
            if (BottleControl.Instance.transform.position.x > Rooms[i].SpawnPointPos.x) {
                if (Rooms[i].canBeSpawnRoom) {
                    break;
                }
            }
        }

        if (null != Rooms[i].savePoints && Rooms[i].savePoints.Length > 0) {
            var saves = Rooms[i].savePoints;
            int j = 0;
            // Picks the furthest save point behind the player; if the player is behind all of
            // them, j ends at -1 and the room's spawn point is used.
            for (j = saves.Length - 1; j >= 0; j--) {
                if (BottleControl.Instance.transform.position.x > saves[j].position.x) {
                    break;
                }
            }
            LastCheckpoint = j >= 0 ? Rooms[i].savePoints[j].position : Rooms[i].SpawnPointPos;
        } else {
            LastCheckpoint = Rooms[i].SpawnPointPos;
        }
    }

    public void ClearWorld() {
        // Resetting the join point makes each rebuild start again at the origin.
        lastSpawnedPosition = Vector3.zero;

        foreach (var item in Rooms) {
            // Destroy takes effect at the end of the frame. Title is not among the rooms, so it
            // survives and AddTitle moves it.
            Destroy(item.gameObject);
        }
        Rooms.Clear();
    }
}
