/*
 * Shows the out-of-time summary after a match, with localized titles, the player's score and goal
 * count, and total time, and offers one extra-time purchase per match. The buy-time button spends
 * a "Time Token" from the Unibiller balance when one is held and then raises onPlayButtonClick.
 * With no tokens it raises onBuyButtonClick so the caller can upsell. resume turns the button back
 * on and refreshes the balance it shows.
 */
#pragma warning disable 1591
using UnityEngine;
using System.Globalization;

public class AllStarEndGameOverlay : Overlay {

    /// <summary>
    /// Both are null-checked before use, so leaving one unset just ignores that outcome.
    /// </summary>
    public System.Action onBuyButtonClick, onPlayButtonClick;
    public System.Action onContinueButtonClick {
        get {
            return continueButton.click;
        }
        set {
            continueButton.click = value;
        }
    }

    public CCText outOfTimeTitle;
    public TextMesh scoreTitle, goalsTitle, timeTitle, scoreLabel, goalsLabel, timeLabel;
    public Button continueButton, playButton;
    public CountdownButton buyTimeButton;

    public void init(Match match) {
        outOfTimeTitle.Text = StringsStore.retrieve("outOfTime");
        scoreTitle.text = StringsStore.retrieve("score");
        goalsTitle.text = StringsStore.retrieve("goals");
        timeTitle.text = StringsStore.retrieve("time");
        scoreLabel.text = match.playerScore.ToString("N0", CultureInfo.CurrentCulture);
        goalsLabel.text = match.playerNumGoals.ToString("N0", CultureInfo.CurrentCulture);
        timeLabel.text = StickUtil.formatTime(match.totalTime);
        continueButton.setText(StringsStore.retrieve("continue"));

        // Reads the flag from MatchManager's current match, not the match argument; once time is
        // bought, the buy-time button is never set up or subscribed.
        if (!MatchManager.instance.currentMatch.hasBoughtTime) {
            buyTimeButton.setCredits((int)Unibiller.GetCurrencyBalance("Time Token"));
            buyTimeButton.init();
            buyTimeButton.click += onBuyTimeButtonClicked;
        }
    }

    public void resume() {
        buyTimeButton.setActive(true);
        buyTimeButton.setCredits((int)Unibiller.GetCurrencyBalance("Time Token"));
    }

    private void onBuyTimeButtonClicked() {
        // Disabled before acting; resume or the upsell handlers enable it again.
        buyTimeButton.setActive(false);

        decimal tokens = Unibiller.GetCurrencyBalance("Time Token");

        if (tokens <= 0) {
            // theres not enough, upsell
            if (onBuyButtonClick != null) {
                onBuyButtonClick();
            }
        } else {
            // play the match
            Unibiller.CreditBalance("Time Token", -1);
            if (onPlayButtonClick != null) {
                onPlayButtonClick();
            }
        }

        FlurryAnalytics.logEvent("Extra Time Pressed");
    }

    private void onUpsellBuyButtonClicked() {
        buyTimeButton.setActive(true);

        buyTimeButton.gameObject.SetActive(false);
        playButton.gameObject.SetActive(true);
        playButton.click += onPlayTimeButtonClicked;

        // A later init sees this flag and skips the buy-time setup.
        MatchManager.instance.currentMatch.hasBoughtTime = true;

    }

    private void onUpsellCancelButtonClicked() {
        buyTimeButton.setActive(true);
    }

    private void onPlayTimeButtonClicked() {
        if (onPlayButtonClick != null) {
            onPlayButtonClick();
        }
    }
}
