/*
 * Lists the week's fixtures in a scrolling pane. init keeps the array, creates a Scroll child at
 * listTop and adds one row per fixture under it. removeFixtures destroys that Scroll, and with it
 * every row, then forgets the array. getFixturesForSocialMessage reads the kept array, so it
 * returns an empty string after removeFixtures or before any init. Call removeFixtures before
 * showing a new set of fixtures.
 */
using UnityEngine;

/// <summary>
/// The week's fixtures of the player's team, one row each, in a scroll.
/// </summary>
public class FanChallengeFixtureTable : MonoBehaviour
{
	Scroll scrollPane;
	FanChallengeFixtureData[] fixtures;

	float sizey = 110f;
	float listSizeY = 800f;
	float listTop = 400f;

	public void init(FanChallengeFixtureData[] fixtures)
	{
		this.fixtures = fixtures;

		// The content is sizey tall per fixture and hangs down from 0: three fixtures give a y of
		// -330 and a height of 330. The clip window runs from -400 to 400.
		Rect viewRect = new Rect(-Dimensions.screenWidth * .5f, -sizey * fixtures.Length, Dimensions.screenWidth, sizey * fixtures.Length);
		Rect clipRect = new Rect(-Dimensions.screenWidth * .5f, listTop - listSizeY, Dimensions.screenWidth, listSizeY);

		scrollPane = new GameObject("scroll").AddComponent<Scroll>();
		scrollPane.transform.parent = transform;
		scrollPane.transform.localPosition = new Vector3(0f, listTop, 0f);
		scrollPane.init(scrollPane.gameObject, viewRect, clipRect);

		for (int i = 0; i < fixtures.Length; i++)
		{
			FanChallengeTableFixtureListItem item = MenuManager.instance.instantiateFanChallengeTableFixtureListItem();
			item.init(fixtures[i]);
			item.transform.parent = scrollPane.transform;
			// Row i is centred at -(i + 0.5) * 110, so row 0 is at -55 and row 1 at -165, just in
			// front at z -0.5.
			item.transform.localPosition = new Vector3(0f, -(i + .5f) * sizey, -.5f);
		}
	}

	public void removeFixtures()
	{
		if (scrollPane != null)
		{
			Destroy(scrollPane.gameObject);
			scrollPane = null;
		}
		fixtures = null;
	}

	/// <summary>
	/// "vs TEAM, vs TEAM, ..."; empty when no fixtures are shown.
	/// </summary>
	public string getFixturesForSocialMessage()
	{
		string message = string.Empty;
		if (fixtures != null)
		{
			foreach (FanChallengeFixtureData fixture in fixtures)
			{
				// The comma goes only between entries, so one fixture gives "vs TEAM" with no
				// trailing separator.
				if (message.Length > 0)
				{
					message += ", ";
				}
				message += StringsStore.retrieve("vs") + " " + fixture.opponentTeam;
			}
		}
		return message;
	}
}
