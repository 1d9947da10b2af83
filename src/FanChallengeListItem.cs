using UnityEngine;
using System.Globalization;

/// <summary>
/// Country ranking row: position, country, flag and goals; the player's country is drawn green.
/// </summary>
public class FanChallengeListItem : MonoBehaviour {

	public TextMesh position;
	public TextMesh country;
	public TextMesh goals;
	public FlagRenderer flag;

	public void init(FanChallengeScoreData scoreData, bool isPlayerScore, Rect viewRect) {
		position.text = scoreData.position.ToString();
		country.text = StringsStore.retrieve(scoreData.country);
		country.color = isPlayerScore ? StickUtil.greenColor : Color.white;
		goals.text = scoreData.goals.ToString("N0", CultureInfo.CurrentCulture);
		flag.init(scoreData.country, viewRect);
	}
}
