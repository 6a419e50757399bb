/*
 * Runs the shop window. Each time it is shown, it refreshes the gem count, rebuilds the bottle
 * pages in DynamicBuyItemsListPanel, updates the random-unlock button and shows the model of the
 * selected bottle. The panel reports page changes through onScrolled and bottle taps through
 * onBottleClick. From these the screen decides which buttons are visible and whether a tap selects
 * a bottle, unlocks it, or counts an ad view toward it. While the window exists, gem changes from
 * GameData and rewarded-ad loads from AdsController update the buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using DG.Tweening;
using UnityEngine.Purchasing;
using Zenject;
using UnityEngine.Purchasing.Extension;
using Debug = UnityEngine.Debug;

public class ShopScreen : WindowUI
{
    [SerializeField]
    private RectTransform smallBackTransform;
    [SerializeField]
    private Transform currentBottleRoot;
    
    [SerializeField]
    private Button unlockRandomButton;
    [SerializeField]
    private GameObject unlockRandomButtonDisable;
    
    [SerializeField]
    private DOTweenAnimation unlockRandomButtonTween;

    [SerializeField]
    private Button giftAdsButton;
   
    [SerializeField]
    private GameObject giftAdsButtonDisable;
   
    [SerializeField]
    private Text diamondsValueText;

    [SerializeField]
    private DynamicBuyItemsListPanel dynamicBuyItemsListPanel;
    
    [SerializeField]
    private GameObject buyItemPrefab;

    [SerializeField]
    private BottlesSettings bottlesSettings;
    
    [SerializeField]
    private FlyingsGems flyingGems;
    
    private GameObject currentBottleModel;

    #region WindowUI functions
    /// <summary>
    /// Subscribed for the window's lifetime; the gems handler is released at destroy.
    /// </summary>
    protected override void OnAwake()
    {
        GameData.Instance.OnChangeGems += OnChangeGems;
        AdsController.Instance.OnRewardedLoaded += OnRewardedLoaded;
        Debug.Log("商店onawake==");
    }

    private void OnRewardedLoaded()
    {
        // The gift-ads button appears only on a currency page and only while a rewarded ad is
        // loaded. OnShowBegin and ScrollerScrolledCallback use the same condition.
        giftAdsButton.gameObject.SetActive(dynamicBuyItemsListPanel.currentBottleGroupType == EBottleGroupType.ForCurrency && AdsController.Instance.IsRewardedLoaded);
    }

    protected override void OnStart()
    {
        // Page changes reported by the panel decide which action buttons are visible.
        dynamicBuyItemsListPanel.onScrolled = ScrollerScrolledCallback;
        Debug.Log("商店OnStart==");

    }

    private void OnDestroy()
    {
        GameData.Instance.OnChangeGems -= OnChangeGems;
    }

    private void OnChangeGems(int gems)
    {
        // Reads the total from GameData rather than from the handler's argument.
        diamondsValueText.text = GameData.Instance.Gems.ToString();
        CheckUnlockRandomButtonState();
    }

    private void CheckUnlockRandomButtonState()
    {
        // The button is disabled when gems are below the random-unlock price or the current page
        // has no locked non-Instagram bottle; the check is also false on any non-currency page.
        // The tween is rewound and paused so the button stops animating.
        if (GameData.Instance.Gems < Constants.SHP_MONEY_FOR_RANDOM_UNLOCK || !dynamicBuyItemsListPanel.CanGetRandomBottleForUnlock())
        {
            unlockRandomButton.interactable = false;
            unlockRandomButtonDisable.SetActive(true);
            unlockRandomButtonTween.DORewind();
            unlockRandomButtonTween.DOPause();
        }
        else
        {
            unlockRandomButton.interactable = true;
            unlockRandomButtonDisable.SetActive(false);
            unlockRandomButtonTween.DOPlay();
        }
    }

    protected override void OnShowBegin()
    {
        diamondsValueText.text = GameData.Instance.Gems.ToString();
        // The pages must be rebuilt before the button check, because CanGetRandomBottleForUnlock
        // reads the page at the panel's current index.
        FillBuyScrollList();
        CheckUnlockRandomButtonState();
        UpdateCurrentBottleModel();
        giftAdsButton.gameObject.SetActive(dynamicBuyItemsListPanel.currentBottleGroupType == EBottleGroupType.ForCurrency && AdsController.Instance.IsRewardedLoaded);
    }
    #endregion
    
    #region Control Methods

    public void OnGiftAdsBtnClick()
    {
        // Calls isVideo on the current Android activity through the Unity player class. This
        // method grants no reward itself.
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))//游戏程序中已经有此类的实例
        using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) //游戏程序中已经有此实例
        {
            jo.Call("isVideo");
        }
    }
    public void OnUnlockRandomBtnClick()
    {
        // BottleDefault is returned when the current page has no locked candidate, and in that
        // case nothing is charged.
        var type = dynamicBuyItemsListPanel.GetRandomBottleForUnlock();
        if (type != EBottleType.BottleDefault)
        {
            // Gems are not checked here. The button is interactable only when
            // CheckUnlockRandomButtonState found enough gems. The order is unlock, deduct, save,
            // then refresh the cells.
            GameData.Instance.SetIsUnlockedBottle(type, true);
            GameData.Instance.DeductGems(Constants.SHP_MONEY_FOR_RANDOM_UNLOCK);
            GameData.Instance.Save();
            dynamicBuyItemsListPanel.UpdateBottle(type);
        }
    }
    
    public void OnCloseBtnClick()
    {
        GoBack();
    }

    #endregion

    #region UI Methods

    private void FillBuyScrollList()
    {
        // FindAll keeps the order from the settings. The panel takes two pages of nine from the
        // currency list, so that list needs at least eighteen entries.
        var forCurrencyBottleDataList = bottlesSettings.bottleList.FindAll(x => x.groupType == EBottleGroupType.ForCurrency);
        var forAdsBottleDataList = bottlesSettings.bottleList.FindAll(x => x.groupType == EBottleGroupType.ForAds);

        dynamicBuyItemsListPanel.UpdateList(forCurrencyBottleDataList, forAdsBottleDataList, bottlesSettings.premiumBottleList);
        // The handler is set after UpdateList. The cells call the panel's own OnBottleClick, which
        // forwards each tap through this field.
        dynamicBuyItemsListPanel.onBottleClick = OnBottleClick;
    }

    private void ScrollerScrolledCallback(EBottleGroupType bottleGroupType)
    {
        // Random unlock is offered only on currency pages. Its state is checked again there,
        // because the gems or that page's locked bottles may have changed.
        unlockRandomButton.gameObject.SetActive(bottleGroupType == EBottleGroupType.ForCurrency);

        giftAdsButton.gameObject.SetActive(bottleGroupType == EBottleGroupType.ForCurrency && AdsController.Instance.IsRewardedLoaded);
        if (bottleGroupType == EBottleGroupType.ForCurrency)
        {
            CheckUnlockRandomButtonState();
        }
        
    }

    private void OnBottleClick(BottleData bottleData)
    {
        // There are four cases. An unlocked bottle becomes the current one, a locked Instagram
        // bottle unlocks at once, and a locked ad bottle counts one more view. A locked bottle of
        // any other group does nothing.
        if (GameData.Instance.IsBottleUnlocked(bottleData.bottleType))
        {
            if (GameData.Instance.CurrentBottle != bottleData.bottleType)
            {
                var oldBottleType = GameData.Instance.CurrentBottle;
                GameData.Instance.CurrentBottle = bottleData.bottleType;
                GameData.Instance.Save();
                // Both the old and the new bottle are refreshed, so the selection border leaves
                // one cell and appears on the other.
                dynamicBuyItemsListPanel.UpdateBottle(oldBottleType);
                dynamicBuyItemsListPanel.UpdateBottle(bottleData.bottleType);
                UpdateCurrentBottleModel();
            }
        }
        else
        {
            if (bottleData.isInstagram)
            {
                GameData.Instance.SetIsUnlockedBottle(bottleData.bottleType, true);
                GameData.Instance.Save();
                dynamicBuyItemsListPanel.UpdateBottle(bottleData.bottleType);
            }
            else
            {
                if (bottleData.groupType == EBottleGroupType.ForAds)
                {
                    // The value returned is compared with the required count. If the call returns
                    // 3 and 3 are required, the bottle unlocks. The state is saved even when the
                    // count falls short, so progress is kept.
                    if (GameData.Instance.IncreaseShowedAdsBottle(bottleData.bottleType) >=
                        Constants.SHP_ADS_COUNT_FOR_UNLOCK)
                    {
                        GameData.Instance.SetIsUnlockedBottle(bottleData.bottleType, true);
                        
                    }
                    GameData.Instance.Save();
                    dynamicBuyItemsListPanel.UpdateBottle(bottleData.bottleType);
                }
            }
        }
    }

    private void UpdateCurrentBottleModel()
    {
        // Only one preview model exists at a time, because the old one is destroyed before the new
        // one is made.
        if (currentBottleModel != null)
        {
            Destroy(currentBottleModel);
            currentBottleModel = null;
        }
        
        var bottleData = bottlesSettings.GetBottleData(GameData.Instance.CurrentBottle);
        if (bottleData != null)
        {
            currentBottleModel = Instantiate(bottleData.bottlePrefab, currentBottleRoot, false);
            currentBottleModel.transform.localPosition = Vector3.zero;
            SetLayerRecursively(currentBottleModel, LayerMask.NameToLayer("UI"));
        }
    }
    
    void SetLayerRecursively(GameObject go, int layerNumber) 
    {
        if (go == null) return;
        go.layer = layerNumber;
        // Includes the root and inactive children, so the whole preview is placed on the UI layer.
        foreach (Transform trans in go.GetComponentsInChildren<Transform>(true)) 
        {
            trans.gameObject.layer = layerNumber;
        }
    }

    #endregion

    #region 汉化

    public void change()
    {

        Debug.Log("商店start=" );
        // Walks all descendants, logging names and texts. Objects named Text that read BOTTLES, or
        // whose text starts with RANDOM, get fixed replacement strings. The RANDOM check runs on
        // the text left after the BOTTLES replacement.
        Transform[] transforms = this.transform.GetComponentsInChildren<Transform>();
        for (int i = 0; i < transforms.Length; i++)
        {
            
            Debug.Log("商店主页=" + transforms[i].name + "=i=" + i);
            if (transforms[i].name == "Title")
            {
                Debug.Log(transforms[i].GetComponent<Text>().text);
            }
                

            
            if (transforms[i].name == "Text")
            {
                Debug.Log(transforms[i].GetComponent<Text>().text);
                if (transforms[i].GetComponent<Text>().text == "BOTTLES")
                {
                    transforms[i].GetComponent<Text>().text = "瓶子";
                }

                if (transforms[i].GetComponent<Text>().text.StartsWith("RANDOM", System.StringComparison.Ordinal))
                {
                    transforms[i].GetComponent<Text>().text = "随机抽取";
                }
                
            }

            if (transforms[i].name == "text")
            {
                Debug.Log(transforms[i].GetComponent<Text>().text);
            }


            if (transforms[i].name == "RANDOM UNLOCK")
            {
                Debug.Log(transforms[i].GetComponent<Text>().text);
            }
        }
    }
    #endregion
    
    
    public void RewardVideoCompleted()
    {
        // Grants a flat 100 gems, hides the gift button until a later check shows it again, and
        // plays the flying-gems effect.
        GameData.Instance.AddGems(100);
        giftAdsButton.gameObject.SetActive(false);
        flyingGems.Show();
    }
}
