/*
 * In Awake, asks the assigned room to attach the world's checkpoint prefab.
 */
using UnityEngine;

public class CheckpointCreator : MonoBehaviour {
    [SerializeField]
    RoomDef room;

    void Awake() {
        room.AddCheckpoint(WorldControl.Instance.CheckpointPrefab);
    }

}
