using UnityEngine;
using UniRx;
using UnityEngine.UI;

public class TweakableFloat : MonoBehaviour
{
    [SerializeField]
    Slider slider;
    [SerializeField]
   Text label;
    [SerializeField]
   Text value;
    [SerializeField]
   float minValue;

    [SerializeField]
   float maxValue = 1;
    [SerializeField]
   float stepValue = 0.1f;
    [SerializeField]
    string nameParam;

    public ReactiveProperty<float> FloatValue = new ReactiveProperty<float>();

   void Start() {
     // With no saved value the slider starts at minValue; the key is "pp" plus nameParam, so two
     // sliders with the same nameParam share one stored value.
     float l_inputValue = PlayerPrefs.GetFloat("pp" + nameParam, minValue);

     // При запуске устанавливает разумные границы для ползунка и устанавливает начальное значение.
     this.slider. minValue = minValue;
     // Slider clamps value to this range, so a saved value outside the current bounds comes back
     // clamped.
     this.slider. maxValue = maxValue;
     this.slider. value = l_inputValue;
      
     this.slider. onValueChanged.AddListener(OnSliderChange);
     label. text = nameParam;

     // Дополнительный вызов обратного вызова для инициализации изменений,
     // вызванных предустановленным значением и сохраненными настройками.
     OnSliderChange( this.slider. value);
   }

   void OnSliderChange( float v) {
     // При каждом изменении значения ползунка, мы записываем эти изменения. в ReactiveVariable и перерисовать значение чтобы показать пользователю округленный текст
     FloatValue. Value = v;
     // Floor keeps three decimals and rounds toward minus infinity, so 0.12345 shows as 0.123 and
     // -0.0005 shows as -0.001.
     value. text = "" + Mathf.Floor( v* 1000)/1000;
     PlayerPrefs.SetFloat( "pp" + nameParam, v);
     // Every slider move writes to disk, so a drag causes many saves.
     PlayerPrefs.Save();
   }
}
