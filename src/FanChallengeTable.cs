/*
 * Shows either the league table (init) or the champions list (initChampions) through the same
 * scroll and row helpers. Rows are laid out by array order, while the number shown is each entry's
 * own position. Only init stores teams, and clear nulls it; findPlayerTeamPosition reads that
 * field, so after clear it gives -1. Call clear before refilling, since neither init method
 * removes an earlier scroll.
 */
using UnityEngine;

/// <summary>
/// League table of the league tables menu: one row per team, or per champion, in a scroll. Rows
/// of the player's team (setting fcTeamId) are highlighted.
/// </summary>
public class FanChallengeTable : MonoBehaviour
{
	public GameObject relegationZone;

	Scroll scrollPane;
	FanChallengeLeagueTableTeam[] teams;

	float sizey = 110f;
	float listSizeY = 800f;
	float listTop = 400f;

	public void init(FanChallengeLeagueTable table, bool canBeRelegated)
	{
		teams = table.teams;
		// initChampions leaves the relegation zone as it is, and clear hides it.
		relegationZone.SetActive(canBeRelegated);
		// The player's team is matched by id, read once from the settings for the whole table.
		int teamId = SettingsStore.retrieveSetting<int>(SettingsIds.fcTeamId);

		createScroll(teams.Length);
		for (int i = 0; i < teams.Length; i++)
		{
			addRow(i, teams[i].position, teams[i].name, teams[i].wins, teams[i].id == teamId);
		}
	}

	public void initChampions(FanChallengeChampionTeam[] champions)
	{
		int teamId = SettingsStore.retrieveSetting<int>(SettingsIds.fcTeamId);

		createScroll(champions.Length);
		for (int i = 0; i < champions.Length; i++)
		{
			// For champions, the count column shows the number of titles instead of wins.
			addRow(i, champions[i].position, champions[i].name, champions[i].champions, champions[i].id == teamId);
		}
	}

	public void clear()
	{
		if (scrollPane != null)
		{
			Destroy(scrollPane.gameObject);
			scrollPane = null;
		}
		teams = null;
		relegationZone.SetActive(false);
	}

	/// <summary>
	/// The player's team's position in the league table shown, or -1 when it is not there.
	/// </summary>
	public int findPlayerTeamPosition()
	{
		if (teams != null)
		{
			int teamId = SettingsStore.retrieveSetting<int>(SettingsIds.fcTeamId);
			foreach (FanChallengeLeagueTableTeam team in teams)
			{
				if (team.id == teamId)
				{
					// This returns the team's stored position, not its index in the array.
					return team.position;
				}
			}
		}
		return -1;
	}

	void createScroll(int rows)
	{
		// The same geometry as the fixture list: 20 rows give a view 2200 tall hanging down from
		// 0, clipped to the 800 from -400 to 400.
		Rect viewRect = new Rect(-Dimensions.screenWidth * .5f, -sizey * rows, Dimensions.screenWidth, sizey * rows);
		Rect clipRect = new Rect(-Dimensions.screenWidth * .5f, listTop - listSizeY, Dimensions.screenWidth, listSizeY);

		scrollPane = new GameObject("scroll").AddComponent<Scroll>();
		scrollPane.transform.parent = transform;
		scrollPane.transform.localPosition = new Vector3(0f, listTop, 0f);
		scrollPane.init(scrollPane.gameObject, viewRect, clipRect);
	}

	void addRow(int index, int position, string teamName, int score, bool isPlayerTeam)
	{
		FanChallengeTableListItem item = MenuManager.instance.instantiateFanChallengeTableListItem();
		item.init(position, teamName, score, isPlayerTeam);
		item.transform.parent = scrollPane.transform;
		// The index alone places the row, so gaps or ties in the position numbers never leave
		// holes in the list.
		item.transform.localPosition = new Vector3(0f, -(index + .5f) * sizey, -.5f);
	}
}
