/*
 * Plays the named 3D sound at this object on its first contact with a Ground-layer collider.
 * Disabling the object resets the flag, so each enabling allows one more play.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class GroundCollisionSound : MonoBehaviour {
   [SerializeField]
   string soundName;

   bool collided;
   
   void OnCollisionEnter( Collision collision) {
     if ( !collided && LayerMask.NameToLayer( "Ground") == collision.gameObject.layer) {
       MasterAudio.PlaySound3DAtTransformAndForget( soundName, transform);
       collided = true;
     }
   }

   void OnDisable() {
     collided = false;
   }
}
