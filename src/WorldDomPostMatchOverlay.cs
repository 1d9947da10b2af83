using UnityEngine;

/// <summary>
/// World domination results, after the full-time overlay: the result, the score, the stars won,
/// and replay or continue.
/// </summary>
public class WorldDomPostMatchOverlay : MonoBehaviour
{
	public System.Action onReplayButtonClick
	{
		get
		{
			return replayButton.click;
		}
		set
		{
			replayButton.click = value;
		}
	}

	public System.Action onContinueButtonClick
	{
		get
		{
			return continueButton.click;
		}
		set
		{
			continueButton.click = value;
		}
	}

	public TextMesh resultTitle;
	public TextMesh scoreLabel;
	public WorldDomItemStar[] stars;
	public Button replayButton;
	public Button continueButton;

	public void init(Match match, int numStars)
	{
		resultTitle.text = StringsStore.retrieve(numStars > 0 ? "dominated" : "endWDLost1");
		scoreLabel.text = StringsStore.retrieve(match.matchConfig.playerTeam.id) + " " + match.playerNumGoals + " - "
			+ match.opponentNumGoals + " " + StringsStore.retrieve(match.matchConfig.opponentTeam.id);

		// A star is lit while its index is below the stars won.
		for (int i = 0; i < stars.Length; i++)
		{
			stars[i].enable(i < numStars);
		}

		replayButton.setText(StringsStore.retrieve("replay"));
		continueButton.setText(StringsStore.retrieve("continue"));
	}
}
