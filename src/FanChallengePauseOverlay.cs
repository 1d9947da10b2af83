/*
 * Runs the in-game pause menu, which offers resume, forfeit and sound toggling. init localizes the
 * labels, shows both teams' goals and adds the click handlers. Forfeiting disables the menu and
 * opens a yes/no warning overlay. Yes logs an event, destroys the warning and forfeits the game.
 * No removes the handlers, destroys the warning and re-enables the menu. isActive gates the Escape
 * shortcut, so it cannot resume while the warning is open.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class FanChallengePauseOverlay : Overlay
{
	public Action onResume;

	private Game game;

	public CCText pauseTitle;

	public CCText playerNumGoalsLabel;

	public CCText opponentNumGoalsLabel;

	public Transform edgePivot;

	public Button resumeButton;

	public Button forfeitButton;

	public ToggleButton soundButton;

	private WarningYesNoOverlay warningOverlay;

	private bool isActive;

	private void Update()
	{
		// Escape acts like pressing resume, but only while the menu is active and the button has a
		// handler.
		if (this.isActive && Input.GetKeyDown(KeyCode.Escape) && this.resumeButton.click != null)
		{
			this.resumeButton.click();
		}
	}

	public void init(Game game, int playerNumGoals, int opponentNumGoals)
	{
		this.isActive = true;
		this.game = game;
		this.pauseTitle.Text = StringsStore.retrieve("paused");
		this.resumeButton.setText(StringsStore.retrieve("resume"));
		this.forfeitButton.setText(StringsStore.retrieve("forfeit"));
		this.soundButton.setText(StringsStore.retrieve("sound"));
		// The player's name is looked up from the stored country setting, and the opponent's from
		// the current match's opponent team id.
		string playerTeamName = StringsStore.retrieve(SettingsStore.retrieveSetting<string>(SettingsIds.country));
		string opponentTeamName = StringsStore.retrieve(MatchManager.instance.currentMatch.matchConfig.opponentTeam.id);
        playerNumGoalsLabel.Text = playerTeamName + " " + playerNumGoals;
        opponentNumGoalsLabel.Text = opponentTeamName + " " + opponentNumGoals;
		// Handlers are added with Combine, so each further init call would attach another copy of
		// every handler.
		this.resumeButton.click = (Action)Delegate.Combine(this.resumeButton.click, new Action(this.resumeButtonClick));
		this.forfeitButton.click = (Action)Delegate.Combine(this.forfeitButton.click, new Action(this.forfeitButtonClick));
		this.soundButton.click = (Action)Delegate.Combine(this.soundButton.click, new Action(this.soundButtonClick));
		// The edge pivot is pinned to the screen's right edge, keeping its y and z.
		this.edgePivot.position = new Vector3(Dimensions.right, this.edgePivot.position.y, this.edgePivot.position.z);
		// The toggle is shown on when the isMuted setting is 0.
		this.soundButton.setIsOn(SettingsStore.retrieveSetting<int>(SettingsIds.isMuted) == 0);
	}

	/// <summary>
	/// Turns the buttons and the Escape shortcut on or off together while the warning overlay is
	/// up.
	/// </summary>
	private void setActive(bool isActive)
	{
		this.isActive = isActive;
		this.resumeButton.setEnabled(isActive);
		this.forfeitButton.setEnabled(isActive);
		this.soundButton.setEnabled(isActive);
	}

	private void resumeButtonClick()
	{
		if (this.onResume != null)
		{
			this.onResume();
		}
		// Unpausing is broadcast after the local onResume callback has run.
		MessageBus.instance.dispatchGamePaused(false);
	}

	private void forfeitButtonClick()
	{
		this.setActive(false);
		this.warningOverlay = EntityManager.instance.instantiateWarningOverlay();
		// In fan challenge mode the warning uses a mode-specific message, and every other mode
		// gets the generic forfeit question.
		if (MatchManager.instance.currentMatch.matchConfig.gameMode == "fanChallenge")
		{
			this.warningOverlay.init(StringsStore.retrieve("fcforfeitMatchWarning"), true);
		}
		else
		{
			this.warningOverlay.init(StringsStore.retrieve("forfeitMatchQuestion"), true);
		}
		this.warningOverlay.onYesButtonClicked = (Action)Delegate.Combine(this.warningOverlay.onYesButtonClicked, new Action(this.warningOverlayYesButtonClick));
		this.warningOverlay.onNoButtonClicked = (Action)Delegate.Combine(this.warningOverlay.onNoButtonClicked, new Action(this.warningOverlayNoButtonClick));
	}

	private void soundButtonClick()
	{
		AudioManager.instance.toggleMute();
	}

	private void warningOverlayYesButtonClick()
	{
		// Remove matches on the same target and method, so these new delegates detach the handlers
		// added in forfeitButtonClick.
		this.warningOverlay.onYesButtonClicked = (Action)Delegate.Remove(this.warningOverlay.onYesButtonClicked, new Action(this.warningOverlayYesButtonClick));
		this.warningOverlay.onNoButtonClicked = (Action)Delegate.Remove(this.warningOverlay.onNoButtonClicked, new Action(this.warningOverlayNoButtonClick));
		string eventName = "World Domination - Forfeited";
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		// The event records the match's worldDomIndex as its "level" parameter.
		parameters.Add("level", MatchManager.instance.currentMatch.matchConfig.worldDomIndex.ToString());
		FlurryAnalytics.logEventWithParameters(eventName, parameters, false);
		Destroy(this.warningOverlay.gameObject);
		// The game is forfeited only after the warning has been torn down.
		this.game.forfeit();
	}

	private void warningOverlayNoButtonClick()
	{
		this.warningOverlay.onYesButtonClicked = (Action)Delegate.Remove(this.warningOverlay.onYesButtonClicked, new Action(this.warningOverlayYesButtonClick));
		this.warningOverlay.onNoButtonClicked = (Action)Delegate.Remove(this.warningOverlay.onNoButtonClicked, new Action(this.warningOverlayNoButtonClick));
		Destroy(this.warningOverlay.gameObject);
		// The pause menu stays in place, so it is re-enabled once the warning closes.
		this.setActive(true);
	}
}
