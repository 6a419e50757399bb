/*
 * Opens and closes a settings panel with DOTween animations. ChangeSate toggles between Show and
 * Hide and ignores calls while isTweening is set. Show activates the object, resets the panel to a
 * collapsed state, widens the background to panelWidth and, after a short coroutine delay, scales
 * up the sound button. Hide shrinks the background back and deactivates the object when that tween
 * ends. ForceHide cancels all of this and collapses the panel at once.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SettingsPanel : MonoBehaviour
{
    [SerializeField] private RectTransform settingsBg;
    [SerializeField] private Transform soundButtonTransform;
    [SerializeField] private Transform vibroButtonTransform;
    [SerializeField] private Transform restorePurchaseButtonTransform;
    public bool IsShow => isShow;

    private bool isShow ;
    /// <summary>
    /// Set from the start of Show or Hide until its coroutine or tween finishes, and blocks
    /// ChangeSate in between.
    /// </summary>
    private bool isTweening;

    private float timeToShowPanel = 0.14f;
    /// <summary>
    /// Background width when open; the collapsed width is 45.
    /// </summary>
    private float panelWidth = 282;

    private void Start()
    {
        // The vibration button is kept hidden, and Show also leaves it at zero scale.
        vibroButtonTransform.gameObject.SetActive(false);
    }

    private void Update()
    {
    }

    public void ChangeSate()
    {
        if (isTweening)
        {
            return;
        }
        if (isShow)
        {
            Hide();
        }
        else
        {
            Show();
        }
    }

    public void ForceHide()
    {
        // Stops the show or hide coroutine and their tweens so they cannot set isShow or
        // isTweening, or resize the panel, again after this reset.
        StopAllCoroutines();
        settingsBg.DOKill();
        soundButtonTransform.DOKill();

        isTweening = false;
        isShow = false;

        settingsBg.sizeDelta = new Vector2(45, settingsBg.sizeDelta.y);
        soundButtonTransform.localScale = Vector3.zero;
        vibroButtonTransform.localScale = Vector3.zero;
        restorePurchaseButtonTransform.localScale = Vector3.zero;
    }
    
    private void Show()
    {
        isTweening = true;
        
        gameObject.SetActive(true);
        
        settingsBg.sizeDelta = new Vector2(45, settingsBg.sizeDelta.y);
        soundButtonTransform.localScale = Vector3.zero;
        vibroButtonTransform.localScale = Vector3.zero;
        restorePurchaseButtonTransform.localScale = Vector3.zero;

        // Reads the current height so that only the width animates, from 45 up to panelWidth over
        // 0.14 seconds.
        settingsBg.DOSizeDelta(new Vector2(panelWidth, settingsBg.sizeDelta.y), timeToShowPanel).SetEase(Ease.InOutBack)
            .SetAutoKill(true);

        // Started by name, and StopAllCoroutines in ForceHide can stop it.
        StartCoroutine("ShowButtons");
    }

    private IEnumerator ShowButtons()
    {
        // The flags are cleared 0.08 seconds after Show, before the 0.14-second width tween and
        // the 0.15-second button scale finish, so ChangeSate accepts input again while those
        // tweens are still running.
        yield return new WaitForSeconds(0.03f);
        soundButtonTransform.DOScale(new Vector3(1, 1, 1), 0.15f).SetEase(Ease.InOutBack).SetAutoKill(true);
        yield return new WaitForSeconds(0.05f);
        // The restore-purchase button stays at zero scale, so the sound button is the only button
        // that appears.
        restorePurchaseButtonTransform.localScale = Vector3.zero;
        isShow = true;
        isTweening = false;
    }   
    
    private void Hide()
    {
        isTweening = true;
        // isShow is cleared at once, so IsShow reports hidden for the whole hide animation.
        isShow = false;
        
        StartCoroutine("HideButtons");
    }
    
    
    private IEnumerator HideButtons()
    {
        restorePurchaseButtonTransform.localScale = Vector3.zero;
        
        yield return new WaitForSeconds(0.05f);
        settingsBg.DOSizeDelta(new Vector2(45, settingsBg.sizeDelta.y), timeToShowPanel).SetEase(Ease.InBack).SetAutoKill(true).OnComplete(() =>
        {
            // Deactivating the panel on completion is what lets Show reactivate it later, and the
            // flags are only released here.
            gameObject.SetActive(false);
            isShow = false;
            isTweening = false;
        });
            
        yield return new WaitForSeconds(0.05f);
        // Only the sound button shrinks; z is kept at 1.
        soundButtonTransform.DOScale(new Vector3(0, 0, 1), 0.15f).SetEase(Ease.InBack).SetAutoKill(true);
    }
}
