/*
 * Links a tweak window to the bottle: five sliders feed the bottle's launch and flip settings
 * through reactive subscriptions made in Start. Show syncs values in both directions before
 * opening the window.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class BottleTweaks : MonoBehaviour { 
   [SerializeField]
   TweakableFloat gravity;

   [SerializeField]
   TweakableFloat horizontalSpeed;

   [SerializeField]
   TweakableFloat verticalSpeed;

   [SerializeField]
   TweakableFloat speedFlip;

   [SerializeField]
   TweakableFloat overshootKoeff;

   [SerializeField]
   BottleControl bottle;

   [SerializeField]
   GameObject rootView;

   void Awake() {
     // При запуске игры прячем окно
     rootView.SetActive( false);
   }

   public void Hide() {
     rootView.SetActive( false);
   }
   public void Show() {
     rootView.SetActive( true);
     // Power is pinned at 1, and the kick vector is rebuilt from the horizontal and vertical
     // sliders with z always 0.
     bottle. firstKickPower = 1;
     bottle. gravity = gravity.FloatValue.Value;
     bottle. firstKickVector = new Vector3( horizontalSpeed.FloatValue.Value, verticalSpeed.FloatValue.Value, 0);
     // Copies the bottle's current factors into the sliders, and their subscriptions pass them
     // back through the bottle's setters.
     overshootKoeff.FloatValue.Value = bottle.overshootTimeKoeff;
     speedFlip.FloatValue.Value = bottle.speedKoeff;
   }

   /// <summary>
   /// A UniRx ReactiveProperty sends its current value on Subscribe, so each subscription also
   /// applies the slider's present value to the bottle at once.
   /// </summary>
   void Start() {
     // При изменении значений этих полей, необходимо изменить значения полей бутылки
     gravity.FloatValue.Subscribe( a => bottle.gravity = a);
     // Both kick sliders share UpdateKick, which ignores the value it receives and rebuilds the
     // vector from both sliders, so moving one slider keeps the other component.
     horizontalSpeed.FloatValue.Subscribe( UpdateKick);
     verticalSpeed.FloatValue.Subscribe( UpdateKick);
     speedFlip.FloatValue.Subscribe( bottle.SetSpeedKoeff);
     overshootKoeff.FloatValue.Subscribe( bottle.SetOvershootKoeff);

     Transform[] l_list = rootView.transform.GetComponentsInChildren<Transform>();
      
     for (int i =0; i < l_list.Length; i++)
     {
         Debug.Log("瓶子调整窗口="+l_list[i].name+"=i="+i);
        if (l_list[i].name == "Title")
        {
           Debug.Log(l_list[i].GetComponent<Text>().text );
        }
        if (l_list[i].name == "Text")
        {
           Debug.Log( l_list[i].GetComponent<Text>().text );
        }
        if (l_list[i].name == "text")
        {
           Debug.Log( l_list[i].GetComponent<Text>().text );
        }
     }
   }

   void UpdateKick( float v) {
     bottle. firstKickVector = new Vector3( horizontalSpeed.FloatValue.Value, verticalSpeed.FloatValue.Value, 0);
   }
   
   void SetGravity(float a){
     bottle.gravity = a;
   }
}
