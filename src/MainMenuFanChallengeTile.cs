/*
 * Shows a four-row preview of this week's fan-challenge scores on a main-menu tile. init hides the
 * rows, shows a loading icon and starts a request through GarteNoLogin. On success it finds the
 * first score whose country matches the saved country, picks a four-row window around it, and
 * fills the rows, highlighting that one. On failure only the loading icon is hidden, and the rows
 * stay hidden.
 */
using System;
using System.Resources;

using UnityEngine;

public class MainMenuFanChallengeTile : Button
{ 
	public FanChallengeTileItem[] items;
	GarteNoLogin garteNoLogin;

	public GameObject loadingIcon;
	public TextMesh titleText;

	public MainMenuFanChallengeTile()
	{
	}

	public void init()
	{
		int playerId = SettingsStore.retrieveSetting<int>(SettingsIds.playerId);

		titleText.text = StringsStore.retrieve(StringIds.worldRankingsShort);

		garteNoLogin = new GarteNoLogin();
		garteNoLogin.retrieveThisWeekFanChallengeScoreList(playerId);
		garteNoLogin.retrieveFanChallengeScoreListComplete += onRetrieveFanChallengeScoreListComplete;
		garteNoLogin.retrieveFanChallengeScoreListFailed += onRetrieveFanChallengeScoreListFailed;

		loadingIcon.SetActive(true);

		items[0].gameObject.SetActive(false);
		items[1].gameObject.SetActive(false);
		items[2].gameObject.SetActive(false);
		items[3].gameObject.SetActive(false);
	}

	void onRetrieveFanChallengeScoreListComplete(FanChallengeData fanChallengeData)
	{
		// Both handlers are removed on success, so a later result from the same object is not
		// handled.
		garteNoLogin.retrieveFanChallengeScoreListComplete -= onRetrieveFanChallengeScoreListComplete;
		garteNoLogin.retrieveFanChallengeScoreListFailed -= onRetrieveFanChallengeScoreListFailed;

		loadingIcon.SetActive(false);

		items[0].gameObject.SetActive(true);
		items[1].gameObject.SetActive(true);
		items[2].gameObject.SetActive(true);
		items[3].gameObject.SetActive(true);

		int min = 0;
		int index = 0;
		int maxIndex = fanChallengeData.scores.Length;
		string country = SettingsStore.retrieveSetting<string>(SettingsIds.country);

		for (int i = 0; i < maxIndex; i++)
		{
			if (fanChallengeData.scores[i].country.Equals(country))
			{
				// The window start is clamped to the range 0 to maxIndex - 4. For example, with 20
				// scores, a match at i 5 gives min 3 (rows 3 to 6), a match at 19 gives min 16,
				// and with 3 scores min becomes 0.
				min = i - 2; // Pre scroll so the player is the top 3rd

				index = i;

				if(min + 4 >= maxIndex)
				{
					min = maxIndex - 4;
				}

				if(min < 0)
				{
					min = 0;
				}

				break;
			}
		}

		// If no country matches, min and index stay 0, so rows 0 to 3 are shown and row 0 is
		// highlighted.
		for (int i = 0; i < 4; ++i)
		{
			int indexPos = min + i;
			FanChallengeScoreData scoreData = null;

			// Slots past the end of the list get null data. With 2 scores, rows 2 and 3 are
			// initialised with null.
			if(indexPos < maxIndex)
			{
				scoreData = fanChallengeData.scores[indexPos];
			}

			items[i].init(scoreData, indexPos == index);
		}
	}

	void onRetrieveFanChallengeScoreListFailed()
	{
		loadingIcon.SetActive(false);

		garteNoLogin.retrieveFanChallengeScoreListComplete -= onRetrieveFanChallengeScoreListComplete;
		garteNoLogin.retrieveFanChallengeScoreListFailed -= onRetrieveFanChallengeScoreListFailed;
    }
}
