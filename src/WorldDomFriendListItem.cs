/*
 * Shows a world domination row: name, goals as player - opponent, flag, and three stars.
 */
using UnityEngine;

public class WorldDomFriendListItem : MonoBehaviour {

	public WorldDomItemStar[] stars;

	public TextMesh username;
	public TextMesh score;
	public FlagRenderer flag;

	public void init(WorldDomScoreData scoreData, bool isPlayerScore, Rect viewRect) {
		
		username.text = scoreData.displayName;
		score.text = scoreData.playerGoals + " - " + scoreData.opponentGoals;

		if (isPlayerScore) {
			username.color = StickUtil.greenColor;
		}
		else {
			username.color = Color.white;
		}

		for (int i=0; i<3; i++){

			// The first scoreData.stars of the three stars light up, so a value of 2 lights
			// indexes 0 and 1.
			stars[i].enable( i < scoreData.stars);
		}

		flag.init(scoreData.country, viewRect);
	}
}
