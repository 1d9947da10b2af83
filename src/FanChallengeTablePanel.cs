using UnityEngine;

/// <summary>
/// Small league table on the fixture hub, one row per team under this panel.
/// </summary>
public class FanChallengeTablePanel : MonoBehaviour
{
	float sizey = 60f;

	public void init(FanChallengeLeagueTable table)
	{
		int teamId = SettingsStore.retrieveSetting<int>(SettingsIds.fcTeamId);

		for (int i = 0; i < table.teams.Length; i++)
		{
			FanChallengeLeagueTableTeam team = table.teams[i];
			FanChallengeTablePanelListItem item = MenuManager.instance.instantiateFanChallengeTablePanelListItem();
			item.init(team.position, team.name, team.wins, team.id == teamId);
			item.transform.parent = transform;
			item.transform.localPosition = new Vector3(0f, -(i + .5f) * sizey, -.5f);
		}
	}
}
