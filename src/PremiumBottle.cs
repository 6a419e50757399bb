/*
 * Plays its particles only while the bottle controller reports the bottle in the air. It checks
 * every frame and toggles only when the state changes.
 */
using UnityEngine;

public class PremiumBottle : MonoBehaviour {
    [SerializeField]
    private ParticleSystem particles;

    private void Update() {
        if (BottleControl.Instance.IsInAir && !particles.isPlaying) {
            particles.Play();
        } else if (!BottleControl.Instance.IsInAir && particles.isPlaying) {
            particles.Stop();
        }
    }

}
