/*
 * Fills a leaderboard row with position, name, score and avatar. The player's own row gets a green
 * name.
 */
using UnityEngine;

public class HighScoreListItem : MonoBehaviour {

	const int MAX_ID_LENGTH = 3;
	const int MIN_URL_LENGTH = 10;

	public CCText position;
	public CCText itemName;
	public CCText score;
	public AvatarShow avatar;

	public void init(TimeAttackData scoreData, bool isPlayerScore) {
		position.Text = scoreData.position.ToString();
		itemName.Text = scoreData.displayName;
		score.Text = StringsStore.retrieve("score")+": "+scoreData.score;

		if (isPlayerScore) {			
			itemName.Color = StickUtil.greenColor;

			if (scoreData.fanTeam!=null) {
				avatar.setFanTeam(scoreData.fanTeam);
			} else {
				avatar.setHasNoFanTeam();
			}

		}
		else {
			// Other players' rows mark the avatar as not the player and use a white name. Both
			// branches fall back to no fan team when it is null.
			avatar.setNotPlayer();
			itemName.Color = Color.white;

			if (scoreData.fanTeam!=null) {
				avatar.setFanTeam(scoreData.fanTeam);
			} else {
				avatar.setHasNoFanTeam();
			}
		}

		if (scoreData.avatar != null) {
			avatar.showAvatar(scoreData.avatar);
		}
		else {
			// A missing avatar is still shown, passed as an empty string.
			avatar.showAvatar(string.Empty);

		}
	}
}
