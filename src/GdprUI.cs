/*
 * Runs the consent dialog as a set of pages, with at most one page body visible at a time. The
 * toggles start from the consent values in GameData and are saved back to it on apply. Accepting
 * both consents finishes at once; otherwise the Warning page appears, and IgnoreWarning finishes
 * from there. Finishing closes the window and raises a static event.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GdprUI : WindowUI {
	[System.Serializable]
	public enum PageType {
		Welcome,
		Description,
		Select,
		Warning
	}

	[System.Serializable]
	public class GdprPage {
		public PageType type;
		public GameObject body;
	}

	[SerializeField]
	private GdprPage[] pages;
	[SerializeField]
	private Toggle analyticsToggle;
	[SerializeField]
	private Toggle advertisingToggle;

	/// <summary>
	/// Starts as Welcome, the enum's first value, so the first ShowPage hides the Welcome body.
	/// </summary>
	private PageType currentPage;
	private Dictionary<PageType, GameObject> pagesDict = new Dictionary<PageType, GameObject>();

	public static System.Action OnConsentDialogShownEvent;

	protected override void OnAwake() {
		foreach (GdprPage page in pages) {
			page.body.SetActive(false);
			// Add throws on a repeated key, so each PageType may appear only once in pages.
			pagesDict.Add(page.type, page.body);
		}

		analyticsToggle.isOn = GameData.Instance.AnalyticsConsent;
		advertisingToggle.isOn = GameData.Instance.AdvertisingConsent;
	}

	public void ShowPage(PageType type) {
		// Both the current type and the requested type must be present in pages, or the lookup
		// throws.
		pagesDict[currentPage].SetActive(false);
		currentPage = type;
		pagesDict[currentPage].SetActive(true);
	}

	public void ApplyGdpr() {
		GameData.Instance.AnalyticsConsent = analyticsToggle.isOn;
		GameData.Instance.AdvertisingConsent = advertisingToggle.isOn;
		GameData.Instance.Save();

		// Only both toggles on skips the warning. For example, analytics on with advertising off
		// shows Warning, although the choice has already been saved above.
		if (analyticsToggle.isOn && advertisingToggle.isOn) {
			Debug.Log("GDPR ANALYTICS AND ADVERTISING ENABLED");
			FinishGdpr();
		} else {
			Debug.Log("GDPR ANALYTICS OR ADVERTISING DISABLED");
			ShowWarningPage();
		}
	}

	public void IgnoreWarning() {
		Debug.Log("IGNORE GDPR WARNING");
		FinishGdpr();
	}

	private void FinishGdpr() {
		GoBack();
		// The event is static and may have no listeners, so the null check skips raising it in
		// that case.
		if (OnConsentDialogShownEvent != null) OnConsentDialogShownEvent();
	}

	public void ShowDescriptionPage() {
		ShowPage(PageType.Description);
	}

	public void ShowSelectPage() {
		ShowPage(PageType.Select);
	}

	public void ShowWarningPage() {
		ShowPage(PageType.Warning);
	}

	public void ShowBegin() {
		// Players who have not seen the dialog start on Welcome; the rest go straight to Select.
		if (!GameData.Instance.ConsentDialogShown) {
			ShowPage(PageType.Welcome);
		} else {
			ShowPage(PageType.Select);
		}
	}
}
