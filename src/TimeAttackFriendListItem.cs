/*
 * Shows a time attack row with the name coloured for the player, a country flag clipped to the
 * list, and a grouped score.
 */
using UnityEngine;
using System.Globalization;

public class TimeAttackFriendListItem : MonoBehaviour {

	public TextMesh username;
	public TextMesh score;
	public FlagRenderer flag;

	public void init(TimeAttackScoreData scoreData, bool isPlayerScore, Rect viewRect) {

		username.text = scoreData.displayName;
		// N0 groups digits with no decimals in the current culture, so 12345 reads 12,345 in US
		// English.
		score.text = scoreData.score.ToString("N0", CultureInfo.CurrentCulture);

		if (isPlayerScore) {
			username.color = StickUtil.greenColor;
		}
		else {
			username.color = Color.white;
		}

		flag.init(scoreData.country, viewRect);
	}
}
