using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This used to place the game name in some none-unity elements like share text etc.
/// </summary>
public class GameNameReplacer : MonoBehaviour
{
    [SerializeField]
    Text target;
    [SerializeField]
    string parameter;

    void Awake()
    {
        // Each occurrence of parameter in the text is replaced with the product name; an empty
        // parameter throws.
        target.text = target.text.Replace(parameter, Application.productName);

        Debug.Log("GameNameReplacer.Awake=文本=" + target.text);
    }
}
