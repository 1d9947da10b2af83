using UnityEngine;

/// <summary>
/// League table row: position, team name and a count (wins, or titles for champions). The
/// player's team is drawn green.
/// </summary>
public class FanChallengeTableListItem : MonoBehaviour {

	public TextMesh position;
	public TextMesh teamName;
	public TextMesh score;

	public void init(int position, string teamName, int score, bool isPlayerTeam) {
		this.position.text = position.ToString();
		this.teamName.text = teamName;
		this.teamName.color = isPlayerTeam ? StickUtil.greenColor : Color.white;
		this.score.text = score.ToString();
	}
}
