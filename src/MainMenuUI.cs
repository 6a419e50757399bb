/*
 * Runs the main menu's buttons for play, shop, VIP, settings, sound, vibration, restore and
 * no-ads. Each toggle writes to GameData and saves. Every show redraws all button states and the
 * gem counter, while gem and VIP changes between shows arrive through GameData events. As written,
 * every refresh hides the no-ads, VIP and VIP-mode buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuUI : WindowUI {
	[SerializeField]
	private RectTransform topPanelRectTr;
	[Space(20)]
	[SerializeField]
	private GameObject noAdsBtnRoot;
	[SerializeField]
	private GameObject vipBtnRoot;
	[SerializeField]
	private GameObject vipCheckmarkRoot;

	[SerializeField]
	private Text diamondsValueText;
	
    [SerializeField]
    private SettingsPanel settingsPanel;
    [SerializeField]
    private IAPSettings iapSettings;
    [SerializeField]
    private BottlesSettings bottlesSettings;
    [SerializeField]
    private GameObject enoughMoneyIconRoot;

    [SerializeField]
    private Image soundIcon;
    [SerializeField]
    private Sprite soundOnSprite;
    [SerializeField]
    private Sprite soundOffSprite;

    [SerializeField]
    private Image vibroIcon;
    [SerializeField]
    private Sprite vibroOnSprite;
    [SerializeField]
    private Sprite vibroOffSprite;

    [SerializeField]
    private GameObject vipModeDisabledBtn;
    [SerializeField]
    private GameObject vipModeEnabledBtn;

    #region UI_METHODS

	protected override void OnAwake() {
		// Subscribed at awake and removed in OnDestroy.
		GameData.Instance.OnChangeGems += OnChangeGems;

		if(UIManager.Instance.IsNarrowScreen) {
			// The Vector2 is widened to a Vector3 and narrowed back on assignment. On narrow
			// screens only y changes, to -160.
			Vector3 pos = topPanelRectTr.anchoredPosition;
			pos.y = -160;
			topPanelRectTr.anchoredPosition = pos;
		}
	}

	protected override void OnStart() {
		// These two handlers are subscribed at start rather than at awake.
		GameData.Instance.OnDisableAds += OnDisableAds;
		GameData.Instance.OnChangeVip += OnChangeVip;

		Transform[] transforms = GetComponentsInChildren<Transform>();
		for (int i = 0; i < transforms.Length; i++) {
			Debug.Log("MainMenuUI=主页="+transforms[i].name+"=i="+i);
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

	private void Update() {
	}

	public void OnPlayClick() {
		GameManager.Instance.StartGame();
		// After starting the game, calls "BannerBottom" on the current Android activity.
		using (AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		using (AndroidJavaObject jo = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity")) {
			jo.Call("BannerBottom");
		}
	}

	public void OnShopBtnClick() {
        Debug.Log("[MainMenuUI::OnShopBtnClick]");   
        UIManager.ShowScreen(EScreenType.ShopScreen);
	}

	public void OnNoAdsBtnClick() {
		Debug.Log("[MainMenuUI::OnNoAdsBtnClick]");

		// The waiting screen stays up until OnNoAdsBuyCallback hides it.
		UIManager.ShowWaitingScreen();
		IAPManager.Instance.BuyProduct(iapSettings.GetBuyItemData(EBuyItemType.RemoveAds), OnNoAdsBuyCallback);
	}

	public void OnVipBtnClick() {
        Debug.Log("[MainMenuUI::OnVipBtnClick]");
		UIManager.ShowScreen(EScreenType.VipScreen);
	}

    public void OnSettingsBtnClick()
    {
        Debug.Log("[MainMenuUI::OnSettingsBtnClick]");
        settingsPanel.ChangeSate();
    }    

    public void OnSoundBtnClick()
    {
        Debug.Log("[MainMenuUI::OnSoundBtnClick]");
        // Flips the setting, saves it, then redraws the icon so the icon matches the saved value.
        GameData.Instance.SoundIsOn = !GameData.Instance.SoundIsOn;
        GameData.Instance.Save();
        UpdateSoundButton();
    }

    public void OnVibroBtnClick()
    {
        Debug.Log("[MainMenuUI::OnVibroBtnClick]");
        GameData.Instance.vibroIsOn = !GameData.Instance.vibroIsOn;
        GameData.Instance.Save();
        UpdateVibroButton();
    }
   
    public void OnRestorePutchaseBtnClick()
    {
        Debug.Log("[MainMenuUI::OnRestorePutchaseBtnClick]");
        IAPManager.Instance.RestorePurchases();
    }

    public void OnVipModeBtnClick()
    {
        GameData.Instance.VipModeEnabled = !GameData.Instance.VipModeEnabled;
        GameData.Instance.Save();
        UpdateVipModeButton();        
    }

    private void OnNoAdsBuyCallback(bool isSuccess) {
        // Hides the waiting screen whether or not the purchase succeeded.
        UIManager.HideWaitingScreen();
    }    

    private void OnDestroy() {
        GameData.Instance.OnChangeGems -= OnChangeGems;
    }

    private void OnChangeGems(int gems) {
		diamondsValueText.text = GameData.Instance.Gems.ToString();
		CheckStateEnaughMoneyIcon();
	}

	private void CheckStateEnaughMoneyIcon() {
		// The icon shows when gems reach SHP_MONEY_FOR_RANDOM_UNLOCK and some bottle sold for
		// money is still locked, or whenever IsNeedShowShopVip is set. With enough gems but every
		// such bottle unlocked, it stays hidden unless that flag is on.
		bool isGoldNotEnough = GameData.Instance.Gems < Constants.SHP_MONEY_FOR_RANDOM_UNLOCK;
		bool isAllBottleForMoneyUnlocked = bottlesSettings.IsAllBottleForMoneyUnlocked();

        bool needShowEnaughMoney = (!isGoldNotEnough && !isAllBottleForMoneyUnlocked) || GameData.Instance.IsNeedShowShopVip;
        enoughMoneyIconRoot.SetActive(needShowEnaughMoney);
    }

    private void UpdateSoundButton() {
        if(GameData.Instance.SoundIsOn) {
            soundIcon.sprite = soundOnSprite;
        } else {
            soundIcon.sprite = soundOffSprite;
        }
    }

    private void UpdateVibroButton() {
        if(GameData.Instance.vibroIsOn) {
            vibroIcon.sprite = vibroOnSprite;
        } else {
            vibroIcon.sprite = vibroOffSprite;
        }
    }    

	private void OnDisableAds() {
		UpdateNoAdsBtn();
	}

	/// <summary>
	/// A VIP change redraws the VIP button, the VIP-mode buttons and the no-ads button.
	/// </summary>
	private void OnChangeVip(bool isVip) {
       	CheckStateVipButton();
        UpdateVipModeButton();
		UpdateNoAdsBtn();
    }

	private void CheckStateVipButton() {
        // With the reminder disabled, both objects are hidden and the method returns early.
        if(!GameSettings.Instance.VipReminderEnabled) {
            vipBtnRoot.SetActive(false);
            vipCheckmarkRoot.SetActive(false);
            return;
        }

		// Both objects end up hidden.
		vipCheckmarkRoot.SetActive(false);
		vipBtnRoot.SetActive(false);
	}

    protected override void OnShowBegin() {
        // Closes the settings panel before the menu's states are redrawn.
        settingsPanel.ForceHide();

        UpdateNoAdsBtn();
        UpdateSoundButton();
        UpdateVibroButton();
        UpdateVipModeButton();
        diamondsValueText.text = GameData.Instance.Gems.ToString();
        CheckStateEnaughMoneyIcon();  
        CheckStateVipButton(); 
    }

    private void UpdateVipModeButton() {
        // Both VIP-mode buttons are hidden, whatever VipModeEnabled holds.
        vipModeDisabledBtn.SetActive(false);
        vipModeEnabledBtn.SetActive(false);
    }
    #endregion
	

    #region PRIVATE_METHODS
    
	private void UpdateNoAdsBtn() {
        // Hidden whatever the ads or VIP state is.
        noAdsBtnRoot.SetActive(false);
	}

    #endregion
}
