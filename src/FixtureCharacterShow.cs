using UnityEngine;

/// <summary>
/// A fan team's character in the team shirt, drawn as AvatarShow draws a shirt: the base in the
/// first shirt colour and the team's pattern in the second.
/// </summary>
public class FixtureCharacterShow : MonoBehaviour
{
	public SpriteRenderer shirt;
	public SpriteRenderer shirtPattern;

	public void init(FanTeam team)
	{
		// An unknown pattern falls back to pattern 0, as in AvatarShow.
		int patternIndex = AvatarManager.instance.getIndexForShirtType(team.shirtPattern);
		if (patternIndex == -1)
		{
			patternIndex = 0;
		}

		Color mainColour;
		Color patternColour;
		team.getContrastingShirtColours(out mainColour, out patternColour);

		shirt.sprite = AvatarManager.instance.maleShirtBase;
		shirt.color = mainColour;
		shirtPattern.sprite = AvatarManager.instance.getMaleSpriteForIndex(patternIndex);
		shirtPattern.color = patternColour;
	}
}
