/*
 * Runs the in-round HUD, made up of a gem counter and the level progress widget. GameData's add
 * and deduct events both redraw the counter from the stored total, whatever amount they pass. Each
 * show restarts the progress labels.
 */
using UnityEngine;
using UnityEngine.UI;

public class GamePlayUI : WindowUI {
	[SerializeField]
	private LevelProgressUI levelProgress;
	[SerializeField]
	private Text gemsLabel;
	


	protected override void OnAwake() {
		GameData.Instance.OnAddGems += OnAddGems;
		GameData.Instance.OnDeductGems += OnDeductGems;

		UpdateGems();

		// On narrow screens the progress widget is moved to y = -130 relative to its anchors,
		// keeping its x.
		if(UIManager.Instance.IsNarrowScreen) {
			RectTransform progressRectTr = levelProgress.GetComponent<RectTransform>();
			Vector2 anchoredPos = progressRectTr.anchoredPosition;
			anchoredPos.y = -130;
			progressRectTr.anchoredPosition = anchoredPos;
		}
	}

	private void OnAddGems(int amountToAdd) {
		UpdateGems();
	}

	private void OnDeductGems(int amountToDeduct) {
		UpdateGems();
	}

	private void UpdateGems() {
		gemsLabel.text = GameData.Instance.Gems.ToString();
	}

	protected override void OnShowBegin() {
		base.OnShowBegin();
		levelProgress.LevelStart();
	}

	protected override void Start() {
		base.Start();
		// Logs every active node in this window, plus the text of nodes named Title, Text or text,
		// which must have a Text component.
		Transform[] transforms = GetComponentsInChildren<Transform>();
		for (int i = 0; i < transforms.Length; i++) {
			Debug.Log("游戏界面UI="+transforms[i].name+"=i="+i);
			if (transforms[i].name == "Title") {
				Debug.Log(transforms[i].GetComponent<Text>().text);
			}
			if (transforms[i].name == "Text") {
				Debug.Log(transforms[i].GetComponent<Text>().text);
			}
			if (transforms[i].name == "text") {
				Debug.Log(transforms[i].GetComponent<Text>().text);
			}
		}
	}

	
}
