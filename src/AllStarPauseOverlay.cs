/*
 * Pause screen for a match. It localizes its labels, pins an edge element to the screen's right
 * edge and routes restart, resume, sound and forfeit clicks. Forfeit opens a yes/no warning and
 * disables the other controls until the player answers. Yes logs the forfeit and returns to the
 * main menu through the Game given to init; no closes the warning and re-enables the controls.
 * While active, Escape acts as the resume button, and isActive stays false until init runs.
 */
#pragma warning disable 1591
using UnityEngine;

public class AllStarPauseOverlay : Overlay {
    public System.Action onRestart;
    public System.Action onResume;
    private Game game;

    public CCText pauseTitle;
    public Transform edgePivot;
    public Button restartButton, resumeButton, forfeitButton;
    public ToggleButton soundButton;

    private WarningYesNoOverlay warningOverlay;
    /// <summary>
    /// Gates Escape handling in Update; it is false while the forfeit warning is open.
    /// </summary>
    private bool isActive;

    private void Update() {
        if (isActive) {
            if (Input.GetKeyDown(KeyCode.Escape)) {
                // Invokes the button's whole click delegate, so Escape runs the same handlers as a
                // tap, including resumeButtonClick.
                if (resumeButton.click != null) {
                    resumeButton.click();
                }
            }
        }
    }

    public void init(Game game, Match match) {
        isActive = true;
        this.game = game;

        pauseTitle.Text = StringsStore.retrieve("paused");
        restartButton.setText(StringsStore.retrieve("restart"));
        resumeButton.setText(StringsStore.retrieve("resume"));
        soundButton.setText(StringsStore.retrieve("sound"));
        forfeitButton.setText(StringsStore.retrieve("forfeit"));

        restartButton.click += restartButtonClick;
        resumeButton.click += resumeButtonClick;
        forfeitButton.click += forfeitButtonClick;
        soundButton.click += soundButtonClick;
        edgePivot.position = new Vector3(Dimensions.right, edgePivot.position.y, edgePivot.position.z);

        // The toggle shows as on when the stored mute setting is 0.
        soundButton.setIsOn(SettingsStore.retrieveSetting<int>(SettingsIds.isMuted) == 0);
    }

    private void setActive(bool isActive) {
        this.isActive = isActive;
        // restartButton is not part of this toggle.
        resumeButton.setEnabled(isActive);
        forfeitButton.setEnabled(isActive);
        soundButton.setEnabled(isActive);
    }

    private void restartButtonClick() {
        if (onRestart != null) {
            onRestart();
        }
    }

    private void resumeButtonClick() {
        if (onResume != null) {
            onResume();
        }
        // The unpause message goes out after the caller's onResume has run.
        MessageBus.instance.dispatchGamePaused(false);
    }

    private void forfeitButtonClick() {
        setActive(false);
        warningOverlay = EntityManager.instance.instantiateWarningOverlay();
        warningOverlay.init(StringsStore.retrieve("forfeitMatchQuestion"), true);
        warningOverlay.onYesButtonClicked += warningOverlayYesButtonClick;
        warningOverlay.onNoButtonClicked += warningOverlayNoButtonClick;
    }

    private void soundButtonClick() {
        AudioManager.instance.toggleMute();
    }

    private void warningOverlayYesButtonClick() {
        // The yes and no paths both detach both handlers before the warning is destroyed.
        warningOverlay.onYesButtonClicked -= warningOverlayYesButtonClick;
        warningOverlay.onNoButtonClicked -= warningOverlayNoButtonClick;
        FlurryAnalytics.logEvent("Time Attack - Forefeited");
        Destroy(warningOverlay.gameObject);
        game.returnToMainMenu();
    }

    private void warningOverlayNoButtonClick() {
        warningOverlay.onYesButtonClicked -= warningOverlayYesButtonClick;
        warningOverlay.onNoButtonClicked -= warningOverlayNoButtonClick;
        Destroy(warningOverlay.gameObject);
        setActive(true);
    }
}
