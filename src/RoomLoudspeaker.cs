/*
 * When a Player-tagged object hits it, fires the Loudspeaker animation trigger and calls
 * GameManager.PlayLoudspeaker.
 */
using UnityEngine;

public class RoomLoudspeaker : MonoBehaviour {
    [SerializeField]
    private Animator thisAnimator;


    private void OnCollisionEnter(Collision collision) {
        if (collision.gameObject.CompareTag("Player")) {
            thisAnimator.SetTrigger("Loudspeaker");
            GameManager.Instance.PlayLoudspeaker();
        }
    }
}
