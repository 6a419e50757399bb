/*
 * When a collider tagged Toaster enters this trigger, the linked bottle's jumps are reset first
 * and then the bottle is kicked.
 */
using UnityEngine;

public class ToasterKick : MonoBehaviour {
    [SerializeField]
    private BottleControl bottle;
	private void OnTriggerEnter(Collider other) {

        if(other.CompareTag("Toaster")) {
            bottle.ResetJumps();
            bottle.Kick();
        }

    }
}
