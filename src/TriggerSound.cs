/*
 * Plays the configured MasterAudio sound each time a collider tagged Player enters this trigger,
 * keeping no handle to the playing sound.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class TriggerSound : MonoBehaviour {
	[SerializeField]
	private string soundOnTrigger;
	private void OnTriggerEnter(Collider other) {
		if(other.CompareTag("Player")) {
			MasterAudio.PlaySoundAndForget(soundOnTrigger);
		}
	}
}
