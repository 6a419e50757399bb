using UnityEngine;

/// <summary>
/// The current level and how far the bottle is between the level's start and its finish.
/// </summary>
public class LevelProgressControl : MonoBehaviour {
    [SerializeField]
    WorldControl world;
    [SerializeField]
    Transform bottle;

    public int CurrentLevel {
        get { return GameData.Instance.CurrentLevel; }
    }

    public float CurrentProgressNormalized {
        get {
            // Rooms[0] is the leading empty room, so the level starts at Rooms[1]'s spawn point.
            if (world.Rooms.Count < 2) {
                return 0f;
            }
            FinishTrigger finish = null;
            foreach (var room in world.Rooms) {
                finish = room.GetComponentInChildren<FinishTrigger>(true);
                if (finish != null) {
                    break;
                }
            }
            if (finish == null) {
                return 0f;
            }
            float start = world.Rooms[1].SpawnPointPos.x;
            return Mathf.Clamp01((bottle.position.x - start) / (finish.transform.position.x - start));
        }
    }
}
