/*
 * Shows the end-of-level window, fills it from the round that just ended, and turns a tap on it
 * into the next step of play. OnShowBegin reads the win flag from the gameplay UI once and stores
 * it in WinStatus. That flag then chooses the header and decides whether OnPointerClick advances
 * or restarts the level. The reward button reaches the current Android activity through JNI, and
 * gem credits go through GameData.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GameOverUI : WindowUI, IPointerClickHandler {
    [SerializeField]
	private Animator fadeAnimator;
	[SerializeField]
	private Button btnReward;
    [SerializeField]
	private Text txtHeader;
	[SerializeField]
	private Text diamondsValueText;
	[SerializeField]
	private Text gemsLabel;
	[SerializeField]
	private FlyingsGems flyingGems;
	[SerializeField]
	private RectTransform flyingGemsTarget;

	/// <summary>
	/// Set on every show from the gameplay result and read by the click handler. A click before the
	/// first show sees false and restarts the level.
	/// </summary>
	public bool WinStatus;

	public static GameOverUI Instance { get; private set; }

	

	protected override void OnAwake() {
		// Each instance that wakes overwrites this static slot, so the last one to wake is the one
		// returned.
		Instance = this;

		btnReward.onClick.AddListener(() => {
            // Calls "isVideo" on the current Android activity with no arguments. The using blocks
            // release both JNI references once the call returns.
            using (AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			using (AndroidJavaObject jo = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity")) {
        		jo.Call("isVideo");
			}
		});

		// Subscribed once and removed at destroy, so the label keeps updating while hidden.
		GameData.Instance.OnChangeGems += OnChangeGems;
	}

	private void OnDestroy() {
		GameData.Instance.OnChangeGems -= OnChangeGems;
	}

	private void OnChangeGems(int gems) {
		// Ignores the passed value and redraws from the stored total instead.
		diamondsValueText.text = GameData.Instance.Gems.ToString();
	}

	

	private void OnRewardCollect() {
		GameData.Instance.AddGems(100);
		flyingGems.Show();
	}

	private void CloseAndProceedToMainMenu(){
		Debug.Log("返回按钮对象=="+EventSystem.current.currentSelectedGameObject.transform.name);
		Hide();
	}

	protected override void OnShowBegin() {
		//设置是否隐藏
		flyingGems.Hide();

		WinStatus = UIManager.Instance.GamePlay.IsWon;
		
		// Counted once per showing of the window, whether the round was won or lost.
		GameManager.Instance.SessionGamesPlayed++;
		
		btnReward.gameObject.SetActive(true);
		diamondsValueText.text = GameData.Instance.Gems.ToString();
		// The "+reward" label is shown only on a win, but its text is set either way.
		gemsLabel.gameObject.SetActive(WinStatus);
		gemsLabel.text = "+" + GameManager.Instance.GemsReward.ToString();
		
		if(WinStatus) {
			fadeAnimator.SetTrigger("Fade");
			txtHeader.text = "等级已完成！\n" + "点击空白继续";
		} else {
            // A lost round that still allows a revive gets the "Idle" trigger instead of "Fade".
            if(GameManager.Instance.NeedRevive){
                fadeAnimator.SetTrigger("Idle");
            }else{
				fadeAnimator.SetTrigger("Fade");
            }

			// The normalized progress is truncated, not rounded: 0.736 becomes 73, giving "73%
			// ...".
			int levelProgress = (int)(GamePlayControl.Instance.ProgressControl.CurrentProgressNormalized * 100);
			txtHeader.text = levelProgress + "% 已完成\n点击空白继续";
		}

	}

	public void HideRewardButton()
	{
		btnReward.gameObject.SetActive(false);
	}
	private void RequestStoreReview() {
		
	}

	/// <summary>
	/// The window itself is the click target, so a tap that no child control takes moves on: the
	/// next level after a win, a restart after a loss.
	/// </summary>
	public void OnPointerClick(PointerEventData eventData) {
		if (WinStatus) {
            GameManager.Instance.LevelNext();
        } else {
            GameManager.Instance.LevelRestart();
        }
		RequestStoreReview();
	}

	private void Start() { 
		base.Start();
		// Sibling index 8 sets the button's draw order among its siblings, since later siblings
		// draw on top. The button is then placed 600 units above its parent's origin.
		btnReward.transform.SetSiblingIndex(8);
		btnReward.transform.localPosition = new Vector3(0,600, 0);

		Debug.Log("继续按钮=1="+this.transform.parent.name);
		Debug.Log("继续按钮=2="+this.transform.parent.parent.name);
		Debug.Log("父对象名字");

		// Walks the button and its active descendants, logging each name and the text of nodes
		// named Title, Text or text, which must carry a Text component. Any node named "BtnShape
		// (1)" is scaled to 1.2 on x and y, with z set to 0.
		Transform[] transforms = btnReward.transform.GetComponentsInChildren<Transform>();
		for (int i = 0; i < transforms.Length; i++) {
			Debug.Log("游戏结束界面="+transforms[i].name+"=i="+i);
			if (transforms[i].name == "Title") {
				Debug.Log(transforms[i].GetComponent<Text>().text);
			}
			if (transforms[i].name == "Text") {
				Debug.Log(transforms[i].GetComponent<Text>().text);
			}
			if (transforms[i].name == "text") {
				Debug.Log(transforms[i].GetComponent<Text>().text);
			}
			if (transforms[i].name == "BtnShape (1)") {
				transforms[i].localScale = new Vector3(1.2f,1.2f, 0f);
			}
		}
		 
	}

	/// <summary>
	/// Public entry point for a finished rewarded video: credits 100 gems and starts the
	/// flying-gems effect.
	/// </summary>
	public void RewardVideoCompleted() {
		GameData.Instance.AddGems(100);
		flyingGems.Show();
	}

	private void CallShowVideo(){
		using (AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		using (AndroidJavaObject jo = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity")) {
			//传本对象的名字过去
			jo.Call("showVideo",this.transform.name);
		}
		
	}
	private void CallIsVideo(){
		using (AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		using (AndroidJavaObject jo = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity")) {
			//传本对象的名字过去
			jo.Call("isVideo",this.transform.name);
		}
	}
}
