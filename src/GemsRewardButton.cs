/*
 * Holds a gem spark particle system and plays it on request.
 */
using UnityEngine;

public class GemsRewardButton : MonoBehaviour {
    [SerializeField]
    private ParticleSystem gemsSparks;

    #region PUBLIC_METHODS

    public void PlaySparks()
    {
        gemsSparks.Play();
    }

    #endregion
}
