/*
 * Fills the half-time screen with each team's localized name and goal count, the title and a
 * second-half button, and forwards that button's press to onContinueButtonClicked when a listener
 * is set.
 */
using System;
using UnityEngine;

public class WorldDomHalfTimeOverlay : Overlay
{
	public Action onContinueButtonClicked;

	public CCText halfTimeTitle;
	public CCText playerNumGoalsLabel;
	public CCText opponentNumGoalsLabel;
	public Button continueButton;

	public void init(Match match)
	{
		// The team id serves as the string key, so a label reads as the localized name, a space,
		// then the goal count.
		playerNumGoalsLabel.Text = StringsStore.retrieve(match.matchConfig.playerTeam.id) + " " + match.playerNumGoals.ToString();
		opponentNumGoalsLabel.Text = StringsStore.retrieve(match.matchConfig.opponentTeam.id) + " " + match.opponentNumGoals.ToString();

		halfTimeTitle.Text = StringsStore.retrieve("halfTime");
		continueButton.setText(StringsStore.retrieve("secondHalf"));

		continueButton.click += continueButtonClick;
	}

	private void continueButtonClick()
	{
		if (onContinueButtonClicked != null)
		{
			this.onContinueButtonClicked();
		}
	}
}
