using UnityEngine;
using System.Collections;

/// <summary>
/// Player card of the fan challenge pre- and post-match screens: name and team in the team colour,
/// fan level, avatar and the rank wheel, whose lit segments show progress towards the next level.
/// </summary>
public class FanChallengePreMatchPlayer : MonoBehaviour
{
	public TextMesh nameField;
	public TextMesh teamField;
	public TextMesh levelField;
	public TextMesh rankField;
	public AvatarShowOpponent avatar;
	public SpriteRenderer rankRenderer;
	public Sprite[] rankLevels;

	string avatarName;
	int rankProgress;
	bool initialised = false;

	/// <summary>
	/// Shows the card with the rank wheel already filled.
	/// </summary>
	public void init(string playerName, float level, string avatarName, string teamName, Color teamColour)
	{
		initWithoutFillingRankWheel(playerName, level, avatarName, teamName, teamColour);
		rankRenderer.sprite = rankProgress > 0 ? rankLevels[rankProgress - 1] : null;
	}

	/// <summary>
	/// Shows the card with an empty rank wheel; fillRankWheelCR fills it.
	/// </summary>
	public void initWithoutFillingRankWheel(string playerName, float level, string avatarName, string teamName, Color teamColour)
	{
		nameField.text = playerName;
		nameField.color = teamColour;
		teamField.text = teamName;
		teamField.color = teamColour;

		int rankLevel = 0;
		rankProgress = 0;
		FanChallengePlayerData.parseLevel(level, ref rankLevel, ref rankProgress);
		rankField.text = rankLevel.ToString();
		levelField.text = StringsStore.retrieve("fcLevel" + rankLevel).ToUpper();
		clearRankWheel();

		// A missing avatar shows the blank avatar.
		this.avatarName = avatarName == null ? string.Empty : avatarName;
		avatar.init(this.avatarName, null);
		initialised = true;
	}

	public bool isInitialised()
	{
		return initialised;
	}

	public void clearRankWheel()
	{
		rankRenderer.sprite = null;
	}

	/// <summary>
	/// Lights the segments one at a time, pauseBetween seconds apart.
	/// </summary>
	public IEnumerator fillRankWheelCR(float pauseBetween)
	{
		for (int i = 1; i <= rankProgress; i++)
		{
			yield return new WaitForSeconds(pauseBetween);
			rankRenderer.sprite = rankLevels[i - 1];
		}
	}

	/// <summary>
	/// Hides the avatar while the card changes to another player.
	/// </summary>
	public void SetAvatarLayerMasked()
	{
		avatar.gameObject.SetActive(false);
	}

	public void SetAvatarLayerNormal()
	{
		avatar.gameObject.SetActive(true);
	}

	/// <summary>
	/// Dresses the avatar in the team's shirt.
	/// </summary>
	public void showAvatarForTeam(FanTeam team)
	{
		avatar.init(avatarName, team);
	}
}
