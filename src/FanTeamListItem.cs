using UnityEngine;

/// <summary>
/// Fan team search result row; the player's current team is drawn green. A tap hands the team to
/// the list.
/// </summary>
public class FanTeamListItem : MonoBehaviour {

	public TextMesh label;
	public Button button;

	FanTeamData teamData;
	ItemListSearchable list;

	public void init(FanTeamData teamData, ItemListSearchable list, bool isCurrentTeam) {
		this.teamData = teamData;
		this.list = list;
		label.text = teamData.name.ToUpper();
		label.color = isCurrentTeam ? StickUtil.greenColor : Color.white;
		button.click += onButtonClicked;
	}

	void onButtonClicked() {
		list.onTeamSelected(teamData);
	}
}
