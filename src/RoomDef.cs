using UnityEngine;

/// <summary>
/// One room piece; rooms are chained by placing each startPoint on the previous room's end point.
/// </summary>
public class RoomDef : MonoBehaviour {
    public Transform startPoint; //Where there's gonna be location check.
    public Transform endPoint; //Where's the exit of this room. Also the spawning point of next room.
    public Transform spawnPoint; //Where player should be placed when the room is start and after every `die`..
    public Transform finishPos; //Used for places where the end of the level is. When null, finish prefab is spawned at the end of the latest room.
    public Transform[] savePoints;

    public Vector3 SpawnPointPos
    {
        get { return spawnPoint.position; }
    }

    public Vector3 EndPointLocalPos
    {
        get{ return endPoint.localPosition; }
    }

    /// <summary>
    /// Assumes the room root has no rotation or scale; endPoint (5,0,0) on a room at (10,0,0) gives
    /// (15,0,0).
    /// </summary>
    public Vector3 EndPointPos
    {
        get{ return transform.position + endPoint.localPosition; }
    }

    public Vector3 StartPointLocalPos
    {
        get{ return startPoint.localPosition; }
    }

    Transform checkpoint = null;
    public bool canBeSpawnRoom = false;
    public bool canBeLastRoom = false;

    public void PlaceOnPosition(Vector3 stickPosition) {
        // Moves the room so startPoint lands on stickPosition: start local (2,0,0) at (10,0,0)
        // places the room at (8,0,0).
        transform.position = stickPosition - startPoint.localPosition;
    }

    // Start is called before the first frame update
    void Start() {

    }

    void OnEnable() {

    }

    void OnDisable() {

    }

    public void ShowSpawnPoint() {
        if (null != spawnPoint) {
            spawnPoint.gameObject.SetActive(true);
        }
    }

    public void HideSpawnPoint() {
        if (null != spawnPoint) {
            spawnPoint.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// At most one checkpoint per room; later calls are ignored.
    /// </summary>
    public void AddCheckpoint(Transform checkpointPrefab) {
        if (null != checkpoint) {
            return;
        }

        checkpoint = Instantiate(checkpointPrefab, spawnPoint);
        // Cancels the spawnPoint's local y and z, so the checkpoint sits at the room root's height
        // and depth but keeps the spawn point's x.
        Vector3 pos = -spawnPoint.localPosition;
        pos.x = 0;
        checkpoint.localPosition = pos;
    }
}
