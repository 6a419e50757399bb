using UnityEngine;

/// <summary>
/// Base of the shelf movers: ShelfObject calls Init on the one it picks, and Unity's OnEnable and
/// OnDisable reach the overrides.
/// </summary>
public class GenericInteractive : MonoBehaviour {
    public virtual void Init() {
    }

    public virtual void OnEnable() {
    }

    public virtual void OnDisable() {
    }
}
