/*
 * Base class for UI windows. Awake hides rootView, Show and Hide toggle it while firing the
 * inspector events and animator triggers, and subclasses extend OnAwake and OnStart. Start also
 * walks the children, logs them and swaps some labels.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using DarkTonic.MasterAudio;
using Zenject;
using UnityEngine.UI;

public class WindowUI : MonoBehaviour{

	[SerializeField]
	protected EScreenType screenType;
    [SerializeField]
    GameObject rootView;
    [SerializeField]
    UnityEvent hideBegin;
    [SerializeField]
    UnityEvent showBegin;
    [SerializeField]
    Animator animatorUI;
    /// <summary>
    /// Trigger hashes are computed once and shared by every window.
    /// </summary>
    static int show_id = Animator.StringToHash("show");
    static int hide_id = Animator.StringToHash("hide");
    public EScreenType ScreenType {
        get { return screenType; }
    }

    protected virtual void Awake() {
        // Windows start hidden until UIManager calls Show.
        rootView.SetActive(false);
        OnAwake();
    }

    protected virtual void OnAwake() {
    }

    protected virtual void Start() {

        OnStart();

        var children = transform.GetComponentsInChildren<Transform>();
        for (int i = 0; i < children.Length; i++){
            var obj = children[i];
            Debug.Log("窗口主页="+  obj.name + "=i="+ i);
            if(obj.name == "Title"){
            	Debug.Log(obj.GetComponent<Text>().text);
            }
            if(obj.name == "Text"){
                Debug.Log(obj.GetComponent<Text>().text);
                // Ordinal comparison, so only labels beginning with uppercase "NO" are replaced
                // with the fixed text.
                if(obj.GetComponent<Text>().text.StartsWith("NO", StringComparison.Ordinal)){
                	obj.GetComponent<Text>().text = "不 谢谢";
                }
            }
            if(obj.name == "text"){
                Debug.Log(obj.GetComponent<Text>().text);
            }
            // Any child with this exact name always has its text replaced.
            if(obj.name == "SecondChanceText"){
                Debug.Log(obj.GetComponent<Text>().text);
                obj.GetComponent<Text>().text = "继续";
            }
            // Deactivates a child only when its name matches this exact string.
            if(obj.name == "GameOverUI(Clone)12"){
                 obj.gameObject.SetActive(false);
            }
        }
    }

    protected virtual void OnStart(){

    }

    public virtual void Show() {
        rootView.SetActive(true);
        OnShowBegin();
        if (animatorUI) {
            animatorUI.SetTrigger(show_id);
            // Advancing the animator at once applies the show state this frame instead of the
            // next.
            animatorUI.Update(Time.deltaTime);
        }
    }

    public virtual void Hide() {
        // The hide event and trigger fire before rootView is deactivated.
        OnHideBegin();
        if (animatorUI) {
            animatorUI.SetTrigger(hide_id);
        }
        rootView.SetActive(false);
    }

    /// <summary>
    /// Deactivates rootView without firing the hide event or the animation.
    /// </summary>
    public virtual void ForceHide(){
        rootView.SetActive(false);
    }

    public virtual void GoBack(){
        // Pops UIManager's top window, whichever window calls this.
        UIManager.GoBack();
    }

    protected virtual void OnHideBegin() {
        Debug.Log("Call on hide...");
        hideBegin.Invoke();
    }

    protected virtual void OnShowBegin() {

        showBegin.Invoke();
    }

}
