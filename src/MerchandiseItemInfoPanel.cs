/*
 * Fills a popup for one merchandise item: a title, the unlock requirement, a description and
 * sharing buttons that only work for unlocked items, plus a scaled display-only clone of the item.
 * init looks up every text by adding a suffix to the item's itemReference. Each call replaces the
 * previous clone. The Twitter share also starts a countdown, and if that countdown completes, the
 * panel shows a warning overlay; an application pause before then unsubscribes the warning. The
 * panel hides itself on close, and disabling it destroys any open overlay.
 */
using System;
using System.Globalization;
using UnityEngine;

public class MerchandiseItemInfoPanel : MonoBehaviour {
    static readonly Color unlockTextUnlockedColour = new Color(100/255f, 100/255f, 100/255f);
    static readonly Color unlockTextLockedColour = new Color(200/255f, 200/255f, 200/255f);
    static readonly Color unlockTitleUnlockedColour = new Color(100/255f, 100/255f, 100/255f);
    static readonly Color unlockTitleLockedColour = new Color(148 / 255f, 213 / 255f, 50 / 255f);
    
    /// <summary>
    /// Suffixes added to itemReference, so a reference "scarf" looks up "scarfTitle", "scarfUnlock"
    /// and "scarfBody".
    /// </summary>
    const string TITLE_APPEND = "Title";
    const string UNLOCK_APPEND = "Unlock";
    const string DESCRIPTION_APPEND = "Body";

    public CCText title;
    public CCText description;

    public Button closeButton;

    public Transform itemSection;

    public TextMesh unlockedSectionTitle;
    public CCText unlockedSectionText;
    
    public Button facebookButton;
    public Button twitterButton;
    public GameObject disabledFacebookButton;
    public GameObject disabledTwitterButton;
    
    /// <summary>
    /// Created on the first Twitter click and kept afterwards; its completion handler is only
    /// subscribed at creation.
    /// </summary>
    CountDownToAction countDown;
    WarningOkOverlay warningOverlay;
    
    /// <summary>
    /// The clone this panel owns; it is destroyed when init runs again and in OnDestroy.
    /// </summary>
    MerchandiseItem itemDisplay;

    bool unlocked;

    void enableSocialButtons() {
        enableSocialButtonsHelper(true);
    }

    void disableSocialButtons() {
        enableSocialButtonsHelper(false);
    }

    /// <summary>
    /// Enabling removes the handlers before adding them, so repeated init calls on unlocked items
    /// keep one click handler each.
    /// </summary>
    void enableSocialButtonsHelper(bool enabled) {
        facebookButton.gameObject.SetActive(enabled);
        twitterButton.gameObject.SetActive(enabled);
        disabledFacebookButton.SetActive(!enabled);
        disabledTwitterButton.SetActive(!enabled);
        if (enabled) {
            facebookButton.click -= onFacebookButtonClicked;
            twitterButton.click -= onTwitterButtonClicked;
            facebookButton.click += onFacebookButtonClicked;
            twitterButton.click += onTwitterButtonClicked;
        }
        else {
            facebookButton.click -= onFacebookButtonClicked;
            twitterButton.click -= onTwitterButtonClicked;
        }
    }

    public void init(MerchandiseItem item) {
        unlocked = item.unlocked;
        title.Text = StringsStore.retrieve(item.itemReference + TITLE_APPEND).ToUpper();
        // The unlock requirement is shown in both states; only its colours and heading change.
        unlockedSectionText.Text = StringsStore.retrieve(item.itemReference + UNLOCK_APPEND);
        if (unlocked) {
            description.Text = StringsStore.retrieve(item.itemReference + DESCRIPTION_APPEND);
            unlockedSectionTitle.text = StringsStore.retrieve("merchUnlocked") + ":";
            unlockedSectionTitle.color = unlockTitleUnlockedColour;
            unlockedSectionText.Color = unlockTextUnlockedColour;
            // Only unlocked items move the description to the item's own position; locked items
            // leave it empty and where it was.
            description.transform.localPosition = item.popupDescriptionPosition;
            enableSocialButtons();
        }
        else {
            description.Text = string.Empty;
            unlockedSectionTitle.text = StringsStore.retrieve("merchToUnlock") + ":";
            unlockedSectionTitle.color = unlockTitleLockedColour;
            unlockedSectionText.Color = unlockTextLockedColour;
            disableSocialButtons();
        }

        // Destroy only takes effect at the end of the frame, so the old clone is also deactivated
        // to hide it straight away.
        if (itemDisplay != null) {
            itemDisplay.gameObject.SetActive(false);
            Destroy(itemDisplay.gameObject);
        }
        if (item != null) {
            var scale = item.popupScaling;
            // For example, a popupScaling of 1.5 asks the clone for big sprites and scales it by
            // 1.5 on x and y, with z kept at 1.
            itemDisplay = Instantiate(item) as MerchandiseItem;
            var useBig = scale > 1;
            itemDisplay.makeDisplayOnlyCopy(item, unlocked, useBig);
            itemDisplay.transform.parent = itemSection;
            itemDisplay.transform.localPosition = item.popupPosition;
            itemDisplay.transform.localScale = new Vector3(scale, scale, 1);
        }
        
        // Removed first, so the close handler is subscribed once however often the panel opens.
        closeButton.click -= closeButtonClick;
        closeButton.click += closeButtonClick;
    }
    
    void closeButtonClick() {
        gameObject.SetActive(false);
    }

    public void OnDestroy() {
        if (itemDisplay != null) {
            Destroy(itemDisplay.gameObject);
            itemDisplay = null;
        }
    }

    /// <summary>
    /// Fills the "[TEAM NAME]" and "[ITEM NAME]" placeholders with title-cased names. ToTitleCase
    /// leaves words that are all upper-case as they are.
    /// </summary>
    public void onFacebookButtonClicked() {
        if (itemDisplay != null) {
            var message = StringsStore.retrieve("bragFCmerchfb");
            var teamName = SettingsStore.retrieveSetting<string>(SettingsIds.fcName);
            teamName = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(teamName);
            var itemName = StringsStore.retrieve(itemDisplay.itemReference + TITLE_APPEND);
            itemName = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(itemName);
            message = message.Replace("[TEAM NAME]", teamName);
            message = message.Replace("[ITEM NAME]", itemName);
            
            FacebookManager.instance.postMessage(message, null);
        }
    }
    
    public void onTwitterButtonClicked() {
        if (itemDisplay != null) {
            var message = StringsStore.retrieve("bragFCmerchtw");
            var teamName = SettingsStore.retrieveSetting<string>(SettingsIds.fcName);
            teamName = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(teamName);
            var itemName = StringsStore.retrieve(itemDisplay.itemReference + TITLE_APPEND);
            itemName = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(itemName);
            message = message.Replace("[TEAM NAME]", teamName);
            message = message.Replace("[ITEM NAME]", itemName);

            // The countdown is given 2 here; if it completes, showWarningOnNoTwitter shows the
            // warning overlay.
            if (countDown == null) {
                countDown = CountDownToAction.createCountdown(2);
                countDown.onComplete += showWarningOnNoTwitter;
            }

            TwitterManager.postMessage(message);
        }
    }

    /// <summary>
    /// Any pause or resume removes the warning handler, so the warning cannot show after the app
    /// has been paused during the countdown.
    /// </summary>
    void OnApplicationPause(bool justPaused) {
        if (countDown != null) {
            countDown.onComplete -= showWarningOnNoTwitter;
        }
    }

    /// <summary>
    /// The handler removes itself, so each countdown gives at most one warning, and a second
    /// overlay is never made while one is showing.
    /// </summary>
    void showWarningOnNoTwitter() {
        if (countDown != null) {
            countDown.onComplete -= showWarningOnNoTwitter;
        }
        if (warningOverlay == null) {
            warningOverlay = MenuManager.instance.instantiateWarningOkOverlay();
            warningOverlay.init(StringsStore.retrieve("bragTwitterNotInstalled"));
            warningOverlay.onOkButtonClicked += warningOkButtonClicked;
        }
    }

    void warningOkButtonClicked() {
        warningOverlay.onOkButtonClicked -= warningOkButtonClicked;
        Destroy(warningOverlay.gameObject);
        warningOverlay = null;
    }

    public void OnDisable() {
        if (warningOverlay != null) {
            Destroy(warningOverlay.gameObject);
            warningOverlay = null;
        }
    }
}
