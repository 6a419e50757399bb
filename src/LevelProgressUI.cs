/*
 * Draws the level progress fill and the numbers of the current and next level, all read from the
 * UI manager's progress control.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelProgressUI : MonoBehaviour {
	[SerializeField]
    private Text labelA;
    [SerializeField]
    private Text labelB;
    [SerializeField]
    private Image levelProgress;	

	private void Start() {
        LevelStart();
	}

	//关卡开始
	public void LevelStart() {
        // CurrentLevel counts from zero here: at level 0 the labels read "1" and "2".
        labelA.text = (UIManager.Instance.ProgressControl.CurrentLevel + 1).ToString();
        labelB.text = (UIManager.Instance.ProgressControl.CurrentLevel + 2).ToString();
        Debug.Log("LevelStart=文本="+labelA.text);
        Debug.Log("LevelStart=文本="+labelB.text);
    }

    private void UpdateProgress(){
            levelProgress.fillAmount = UIManager.Instance.ProgressControl.CurrentProgressNormalized;
    }

	/// <summary>
	/// Polled every frame, so the fill follows progress with no events involved.
	/// </summary>
	private void Update() {
		UpdateProgress();
	}
}
