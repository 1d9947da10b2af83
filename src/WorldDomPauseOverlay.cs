/*
 * Pause menu for a running match that shows the score and offers restart, resume, forfeit and a
 * sound toggle. Escape acts as resume only while isActive is true. Forfeit switches the menu off
 * and opens a yes/no popup. Yes logs the forfeit with the level index and returns to the main menu
 * through the Game given to init; no destroys the popup and switches the menu back on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WorldDomPauseOverlay : Overlay
{
	public Action onRestart;
	public Action onResume;


	private Game game;

	public CCText pauseTitle;
	public CCText playerNumGoalsLabel;
	public CCText opponentNumGoalsLabel;
	public Transform edgePivot;

	public Button restartButton;
	public Button resumeButton;
	public Button forfeitButton;
	public ToggleButton soundButton;
	private WarningYesNoOverlay warningOverlay;
	/// <summary>
	/// Gates the Escape shortcut: false before init and while the forfeit popup is open.
	/// </summary>
	private bool isActive = false;

	private void Update()
	{
		//pressing back -> resume
		if (isActive && Input.GetKeyDown(KeyCode.Escape))
		{
			if(resumeButton.click != null)
				resumeButton.click();
		}
	}

	public void init(Game game, int playerNumGoals, int opponentNumGoals)
	{
		this.isActive = true;
		this.game = game;

		this.pauseTitle.Text = StringsStore.retrieve("paused");
		restartButton.setText(StringsStore.retrieve("restart"));
		resumeButton.setText(StringsStore.retrieve("resume"));
		forfeitButton.setText(StringsStore.retrieve("forfeit"));
		soundButton.setText(StringsStore.retrieve("sound"));

		// The player's name comes from the country stored in settings and the opponent's from the
		// current match, while both goal counts come from the caller.
		string team = StringsStore.retrieve(SettingsStore.retrieveSetting<string>(SettingsIds.country));

		string opponent = StringsStore.retrieve(MatchManager.instance.currentMatch.matchConfig.opponentTeam.id);

		this.playerNumGoalsLabel.Text = team + " " + playerNumGoals.ToString();
		this.opponentNumGoalsLabel.Text = opponent + " " + opponentNumGoals.ToString();

		restartButton.click += restartButtonClick;
		resumeButton.click += resumeButtonClick;
		forfeitButton.click += forfeitButtonClick;
		soundButton.click += soundButtonClick;

		// Moves the pivot to the right screen edge, keeping its height and depth.
		this.edgePivot.position = new Vector3(Dimensions.right, edgePivot.position.y, edgePivot.position.z);

		// The toggle shows as on when the stored mute setting is 0.
		soundButton.setIsOn(SettingsStore.retrieveSetting<int>(SettingsIds.isMuted) == 0);
	}

	private void setActive(bool isActive)
	{
		this.isActive = isActive;

		resumeButton.setEnabled(isActive);
		forfeitButton.setEnabled(isActive);
		soundButton.setEnabled(isActive);
	}

	private void restartButtonClick()
	{
		if (this.onRestart != null)
		{
			this.onRestart();
		}
	}

	private void resumeButtonClick()
	{
		if (this.onResume != null)
		{
			this.onResume();
		}

		// Broadcasts that the game is unpaused after the onResume callback has run.
		MessageBus.instance.dispatchGamePaused(false);
	}

	/// <summary>
	/// The popup text depends on whether the game mode is "fanChallenge"; the true argument shows
	/// the popup's background.
	/// </summary>
	private void forfeitButtonClick()
	{
		setActive(false);
		warningOverlay = EntityManager.instance.instantiateWarningOverlay();
		if (MatchManager.instance.currentMatch.matchConfig.gameMode == "fanChallenge")
		{
			warningOverlay.init(StringsStore.retrieve("fcforfeitMatchWarning"), true);
		}
		else
		{
			warningOverlay.init(StringsStore.retrieve("forfeitMatchQuestion"), true);
		}
		warningOverlay.onYesButtonClicked += warningOverlayYesButtonClick;
		warningOverlay.onNoButtonClicked += warningOverlayNoButtonClick;
	}


	private void soundButtonClick()
	{
		AudioManager.instance.toggleMute();
	}

	#region temp
	/// <summary>
	/// Both handlers are removed before the popup is destroyed, so neither can fire again.
	/// </summary>
	private void warningOverlayYesButtonClick()
	{
		warningOverlay.onYesButtonClicked -= warningOverlayYesButtonClick;
		warningOverlay.onNoButtonClicked -= warningOverlayNoButtonClick;

		FlurryAnalytics.logEventWithParameters("World Domination - Forefeited", 
			new Dictionary<string, string>() { { "level", MatchManager.instance.currentMatch.matchConfig.worldDomIndex.ToString() } },
			false);

		GameObject.Destroy(warningOverlay.gameObject);
		game.returnToMainMenu();
	}

	private void warningOverlayNoButtonClick()
	{
		warningOverlay.onYesButtonClicked -= warningOverlayYesButtonClick;
		warningOverlay.onNoButtonClicked -= warningOverlayNoButtonClick;
		GameObject.Destroy(warningOverlay.gameObject);
		setActive(true);
	}
	#endregion
}
