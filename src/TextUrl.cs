/*
 * Makes a UI Text clickable as a link: a tap opens the label's own text as a URL through
 * Application.OpenURL. On start, the object's hierarchy is written to the log.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TextUrl : MonoBehaviour, IPointerClickHandler {
    private Text label;

    private void Awake() {
        // Stays null when the object has no Text component, and then clicks do nothing.
        label = GetComponent<Text>();
    }

    public void OnPointerClick(PointerEventData eventData) {
        if (null != label) Application.OpenURL(label.text);
    }
    
    private void Start() {
        // Logs this node and every active node below it, plus the text of nodes named Title, Text
        // or text, which must carry a Text component.
        Transform[] transforms = GetComponentsInChildren<Transform>();
        for (int i = 0; i < transforms.Length; i++) {
            Debug.Log("文本链接="+transforms[i].name+"=i="+i);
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
