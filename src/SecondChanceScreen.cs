/*
 * Runs a timed revive offer. OnShowBegin resets the countdown, shows the offer and fills in the
 * progress percent and gem count. While the offer root is active, Update lowers the counter each
 * frame and drains a fill image. It reveals the decline button once showThanksDelay has passed and
 * switches to GameOverScreen when the counter reaches zero. Accepting asks the current Android
 * activity for a video, and RewardVideoCompleted revives the level through GameManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class SecondChanceScreen : WindowUI
{
    [SerializeField]
    private GameObject noThanksBtn;
    [SerializeField]
    private Text diamondsValueText;
    [SerializeField]
    private Text completePercentText;
    [SerializeField]
    private float secondChanceTime = 3f;
    [SerializeField]
    private float showThanksDelay = 1f;
    [SerializeField]
    private GameObject secondChanceRoot;
    [SerializeField]
    private Image secondChanceTimeImage;
    /// <summary>
    /// Seconds left in the offer, counting down from secondChanceTime.
    /// </summary>
    private float secondChanceCounter = 0f;

    private void Update()
    {
        if (secondChanceRoot.activeInHierarchy)
        {
            
            secondChanceCounter -= Time.deltaTime;
            // The fill drops from 1 to 0; for example, with secondChanceTime 3 and a counter of
            // 1.5, the fill is 0.5.
            secondChanceTimeImage.fillAmount = secondChanceCounter / secondChanceTime;
            // With the defaults of 3 and 1, the button appears once the counter is at or below 2,
            // which is one second after the offer starts.
            if(secondChanceCounter <= secondChanceTime - showThanksDelay)
            {
                noThanksBtn.SetActive(true);
            }
            if (secondChanceCounter <= 0)
            {
                // Deactivating the root ends the countdown, because Update only ticks while the
                // root is active.
                secondChanceRoot.SetActive(false);
                noThanksBtn.SetActive(false);
                UIManager.ShowScreen(EScreenType.GameOverScreen);
            }
            // Each frame, this walks the active child transforms, logs their names, and rewrites
            // the text of children named Text that read NO THANKS and of children named
            // CompleteText; children with those names must carry a Text component.
            Transform[] symbolObjects = transform.GetComponentsInChildren<Transform>();
            for (int i = 0; i < symbolObjects.Length; i++)
            {
                Debug.Log("选择按钮窗口="+ symbolObjects[i].name+"=i="+ i);
                if (symbolObjects[i].name == "Title")
                {
                    Debug.Log(symbolObjects[i].GetComponent<Text>().text);
                }
                if (symbolObjects[i].name == "Text")
                {
                    Debug.Log(symbolObjects[i].GetComponent<Text>().text);
                    if (symbolObjects[i].GetComponent<Text>().text == "NO THANKS")
                    {
                        symbolObjects[i].GetComponent<Text>().text = "不 谢谢";
                    }
                }
                if(symbolObjects[i].name == "CompleteText")
                {
                    Debug.Log(symbolObjects[i].GetComponent<Text>().text);
                    symbolObjects[i].GetComponent<Text>().text = "已完成";
                }
            }
        }
    }

    public void OnSecondChanceClick()
    {
        Debug.Log("[SecondChanceScreen::OnSecondChanceClick] Second chance");
        // Calls the Java method isVideo on the Unity player's current activity, which only works
        // on Android; the using blocks release both JNI references.
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            jo.Call("isVideo");
        }
    }

    public void OnNoThanksBtnClick()
    {
        Debug.Log("[SecondChanceScreen::OnNoThanksBtnClick] No ads");
        secondChanceRoot.SetActive(false);
        noThanksBtn.SetActive(false);
        UIManager.ShowScreen(EScreenType.GameOverScreen);
    }

    protected override void OnShowBegin()
    {
        SecondChanceStart();
        // The percent is truncated to a whole number, so a progress of 0.876 shows as 87%.
        int completePercents = (int)(GamePlayControl.Instance.ProgressControl.CurrentProgressNormalized * 100);
        completePercentText.text = string.Format("{0}%", completePercents);
        diamondsValueText.text = GameData.Instance.Gems.ToString();
    }

    private void SecondChanceStart()
    {
        // Resetting the counter and hiding the decline button restarts both the countdown and the
        // delay each time the screen is shown.
        secondChanceCounter = secondChanceTime;
        secondChanceRoot.SetActive(true);
        noThanksBtn.SetActive(false);
        // Only logs the names and texts of the offer's active children.
        Transform[] symbolObjects = secondChanceRoot.transform.GetComponentsInChildren<Transform>();
        for (int i = 0; i < symbolObjects.Length; i++)
        {
            Debug.Log("第二次改变=" + symbolObjects[i].name + "=i=" + i);
            if (symbolObjects[i].name == "Title")
            {
                Debug.Log(symbolObjects[i].GetComponent<Text>().text);
            }
            if (symbolObjects[i].name == "Text")
            {
                Debug.Log(symbolObjects[i].GetComponent<Text>().text);
            }
            if (symbolObjects[i].name == "SecondChanceText")
            {
                Debug.Log(symbolObjects[i].GetComponent<Text>().text);
            }
        }
    }

    public void RewardVideoCompleted()
    {
        GameManager.Instance.LevelRevive();
    }
}
