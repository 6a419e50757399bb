/*
 * Window for the VIP subscription reminder. The start button shows the shared waiting overlay
 * through UIManager, the purchase callback hides it again, and two buttons open the privacy policy
 * and subscription terms pages with Application.OpenURL.
 */
using UnityEngine;
using UniRx;
using UnityEngine.UI;
using DG.Tweening;
using DarkTonic.MasterAudio;
using Zenject;

public class VipReminderScreen : WindowUI {

    [SerializeField]
    Text subscribeBtnSubText;

    [SerializeField]
    Text descriptionMainText;

    [SerializeField]
    IAPSettings iapSettings;

    /// <summary>
    /// Templates with a {0} slot for a price string, in the format string.Format expects.
    /// </summary>
    string subTextStr = "3 DAY FREE TRIAL, THEN {0} PER WEEK";
    string descriptionMainTextStr = "VIP Access offers a weekly subscription for {0} after a 3 day free trial. " +
        "Upon purchase of this subscription, you will immediately receive: " +
        "3 rare bottles, 200% gems earned, exclusive VIP game mode and remove all ads. " +
        "" +
        "Any unused portion of a free trial period, if offered, will be forfeited when the user purchases a" +
        " subscription to that publication, where applicable. This is an auto-renewable subscription. The " +
        "payment is charged to your Google Play account after purchase confirmation. Your subscription is " +
        "renewed unless you turn it off at least 24 hours before the period ends. " +
        "Your account will be charged for renewal as well.\n\nThe prices are set for United States customers." +
        "Pricing in other countries may vary and actual charges may be converted to your local currency.\n\n" +
        "See below links for more information.";

    public void OnStartForFreeBtnClick() {
        Debug.Log("[VipReminderScreen::OnStartForFreeBtnClick]");
        // Only the overlay is shown here; OnVipBuyCallback is what hides it.
        UIManager.ShowWaitingScreen();
    }

    public void OnCloseBtnClick() {

    }

    public void OnPrivacyPolicyClick() {
        Application.OpenURL(Constants.PRIVACY_POLICY_URL);
    }

    public void OnSubscriptionTermsClick() {
        Application.OpenURL(Constants.SUBSCRIPTION_TERMS_URL);
    }

 
    /// <summary>
    /// Hides the overlay whether or not the purchase succeeded.
    /// </summary>
    void OnVipBuyCallback(bool isSuccess) {
        UIManager.HideWaitingScreen();
    }
}
