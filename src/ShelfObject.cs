/*
 * At Start, initializes one mover: a random one when several are assigned, otherwise the first.
 */
using UnityEngine;

public class ShelfObject : MonoBehaviour {
    public enum Mode {
        Static,
        HorizontalMove,
        VerticalMove,
        BreakRight
    }

    public Mode mode;

    [SerializeField]
    GenericInteractive[] movers;

    // Start is called before the first frame update
    void Start() {
        // At least one mover must be assigned, since index 0 is read otherwise.
        if (movers.Length > 1) {
            // The int overload excludes the max, so any index from 0 to Length-1 can be chosen.
            movers[Random.Range(0, movers.Length)].Init();
        } else {
            movers[0].Init();
        }
    }

    public void ColliderTrigger() {
    }
}
