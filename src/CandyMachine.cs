/*
 * Starts a particle emitter on any collision and stops it timeToTurnOn milliseconds later through
 * a UniRx timer.
 */
using System;
using UniRx;
using UnityEngine;

public class CandyMachine : MonoBehaviour {
    [SerializeField]
    private ParticleSystem emitter;
    [SerializeField]
    private int timeToTurnOn = 5000;

    private void OnCollisionEnter(Collision collision) {
        Debug.Log("Candy collider....");
        emitter.Play();
        Observable.Timer(TimeSpan.FromMilliseconds(timeToTurnOn)).Subscribe(_ => {
            // Unity's null check also covers an emitter destroyed before the timer fires.
            if (null != emitter) {
                emitter.Stop();
            }
        });
    }
}
