/*
 * Sets up a double-or-nothing yes/no prompt with localized text. Its two callbacks read and write
 * the buttons' click delegates directly, so assigning one replaces every handler on that button.
 */
#pragma warning disable 1591
using UnityEngine;

public class AllStarDoubleOrNothingOverlay: Overlay {

    public System.Action onYesButtonClick {
        get {
            return yesButton.click;
        }
        set {
            yesButton.click = value;
        }
    }

    public System.Action onNoButtonClick{
        get {
            return noButton.click;
        }
        set {
            noButton.click = value;
        }
    }

    public CCText doubleOrNothingTitle;
    public Button yesButton;
    public Button noButton;

    public void init() {
        doubleOrNothingTitle.Text = StringsStore.retrieve("doubleOrNothing");
        yesButton.setText(StringsStore.retrieve("yes"));
        noButton.setText(StringsStore.retrieve("no"));
    }
}
