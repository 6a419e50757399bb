/*
 * Acts as a tappable banner. While it is shown, the main UI's top edge moves down by the parent's
 * height to make room, and hiding restores that edge. A tap hides the banner and opens the GDPR
 * screen.
 */
using BayatGames.SaveGameFree.Examples;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SocialPlatforms.Impl;

public class GdprWarning : MonoBehaviour, IPointerClickHandler {
	[SerializeField]
	private RectTransform parentTransform;
	[SerializeField]
	private RectTransform thisRoot;
	[SerializeField]
	private RectTransform uiRoot;

	public static GdprWarning Instance { get; private set; }

	private void Awake() {
		Instance = this;
	}

	public void Show() {
		thisRoot.gameObject.SetActive(true);
		// A negative offsetMax.y lowers the top edge; with a parent height of 120, the UI root's
		// top moves 120 units down.
		uiRoot.offsetMax = new Vector2(0, -parentTransform.sizeDelta.y);
	}

	public void Hide() {
		thisRoot.gameObject.SetActive(false);
		uiRoot.offsetMax = new Vector2(0, 0);
	}

	public void OnPointerClick(PointerEventData eventData) {
		Hide();
		UIManager.ShowScreen(EScreenType.GdprScreen);
	}
}
