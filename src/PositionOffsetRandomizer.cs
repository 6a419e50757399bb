/*
 * Shifts the object once in Awake by a random offset, with each axis drawn independently between
 * the matching components of offsetFrom and offsetTo.
 */
using UnityEngine;

public class PositionOffsetRandomizer : MonoBehaviour {
    [SerializeField]
    Vector3 offsetFrom;
    [SerializeField]
    Vector3 offsetTo;

    void Awake() {
        float x = Random.Range(offsetFrom.x, offsetTo.x);
        float y = Random.Range(offsetFrom.y, offsetTo.y);
        float z = Random.Range(offsetFrom.z, offsetTo.z);
        transform.position += new Vector3(x, y, z);
    }
}
