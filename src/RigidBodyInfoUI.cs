/*
 * Shows a rigidbody's z angular velocity, its normalized z angle and its vertical velocity as
 * label text that is rebuilt every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RigidBodyInfoUI : MonoBehaviour
{
   [SerializeField]
   Text label;

   [SerializeField]
   Rigidbody body;

   void Start()
   {
   }

   private float NormalizeAndClapAngle(float a)
   {
      // In C#, % keeps the sign, so -30 stays -30 and the loop adds 360 to give 330, while 725
      // becomes 5.
      a %= 360f;
      while (a < 0f)
         a += 360f;
      return a;
   }

   void Update() {
     string l_info = "avZ:" + body.angularVelocity.z + "\n";

     l_info = l_info+  "naZ:" + NormalizeAndClapAngle(-body.rotation.eulerAngles.z   )+ "\n";
     l_info = l_info+  "vY:" + body.velocity.y;

     label.text = l_info;
   }   
}
