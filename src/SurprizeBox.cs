/*
 * Holds a reference to a box cover transform; Start is empty, so there is no behavior.
 */
using UnityEngine;

public class SurprizeBox : MonoBehaviour {
    [SerializeField]
    private Transform BoxCover;


    private void Start() {

    }
}
