using UnityEngine;

/// <summary>
/// Holds the anchor points of a room piece; no logic of its own.
/// </summary>
public class RoomObject : MonoBehaviour {
    public Transform startPoint; //Where there's gonna be location check.
    public Transform endPoint; //Where's the exit of this room. Also the spawning point of next room.
    public Transform topPoint; //Where's the top point here - important for `stickyStick` to be placed correctly.
}
