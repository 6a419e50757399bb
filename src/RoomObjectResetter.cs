/*
 * When disabled, restores the object's local position and rotation from Awake, and clears
 * rigidbody velocity; a separate flag switches each of the three resets.
 */
using UnityEngine;

public class RoomObjectResetter : MonoBehaviour {
	[SerializeField]
	bool resetPosition;
	[SerializeField]
	bool resetRotation;
	[SerializeField]
	bool resetRigidbody;
	[SerializeField]
	Rigidbody thisRigidbody;

	Vector3 initialPosition;
	Quaternion initialRotation;

	void Awake() {
		// Local values are captured, so the reset is relative to the parent room.
		initialPosition = transform.localPosition;
		initialRotation = transform.localRotation;
	}

	void OnDisable() {
		if (resetPosition) {
			transform.localPosition = initialPosition;
		}
		if (resetRotation) {
			transform.localRotation = initialRotation;
		}

		if (resetRigidbody && null != thisRigidbody) {
			// Clears only linear velocity; Vector2.zero converts to a zero Vector3.
			thisRigidbody.velocity = Vector2.zero;
		}
	}
}
