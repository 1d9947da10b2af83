using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Jobs 13-15 (fan challenge, its tables and merchandise) and 23 (offline queue), through the start as a player types it.
/// </summary>
public class FanChallengeJobTests
{
    const string Boot = "wait 6; ";
    const string Anonymous = Boot + "tap signInAnonymousButton; wait 1; tap anonymousConfirm; wait 3; ";
    const string ToFixtures = Boot + "tap StickFootballFanChallengeTile(Clone); wait 3; ";
    // the first entry: search and pick a fan team, then an avatar
    const string PickTeam = Anonymous + "tap StickFootballFanChallengeTile(Clone); wait 3; type Red; wait 1; tap button; wait 3; tap 95 805; wait 3; ";

    /// <summary>Plays the fan's open challenge on the server with this score.</summary>
    static void Challenge(Start start, string fan, int score, string goals)
    {
        string id = Regex.Match(start.Api(fan + "challenge"), "\"challengeId\": (\\d+)").Groups[1].Value;
        start.Api(fan + "challenge", "{\"challengeId\": " + id + ", \"score\": " + score + ", \"goals\": \"" + goals + "\"}");
    }

    [Fact]
    public void Job13_FanChallengeFromTeamPickThroughTheMatchToTheFanRank()
    {
        using (var start = new Start(true))
        {
            string hub = start.Run(PickTeam + "screen");
            Assert.Contains("\"REDPORT ROVERS fan\"", hub);
            Assert.Contains("\"PREMIER DIVISION\"", hub);
            Assert.Contains("[fixtureClock]", hub);
            Assert.Contains("\"0 / 27\"", hub);
            // Set up through the server's API: two fans of today's opponent team who scored at 20 s and 70 s,
            // so the drawn opponent and the swapped one both play that match.
            for (int i = 0; i < 2; i++)
            {
                string fan = "player/" + Regex.Match(start.Api("player/auth", "{\"method\": \"device\", \"deviceId\": \"rival" + i + "\"}"),
                    "\"playerId\": (\\d+)").Groups[1].Value + "/fan/";
                start.Api(fan + "team", "{\"teamId\": 1}");
                string opponent = Regex.Match(start.Api(fan + "status"), "\"opponentTeam\": {[^}]*\"id\": (\\d+)").Groups[1].Value;
                start.Api(fan + "team", "{\"teamId\": " + opponent + "}");
                Challenge(start, fan, 2, "20,70");
            }
            using (Start.Session play = start.Open())
            {
                play.Do(ToFixtures + "tap playButton; wait 5");
                string drawn = play.Do("screen");
                play.Do("tap swapOpponentButton; wait 4");
                string swapped = play.Do("screen");
                Assert.Contains("[swapOpponentButton]", drawn);
                Assert.DoesNotContain("[swapOpponentButton]", swapped);
                Assert.NotEqual(Regex.Match(drawn, "\"Player[23]\"").Value, Regex.Match(swapped, "\"Player[23]\"").Value);
                play.Do("tap playButton; wait 6");
                Assert.Matches("\"\\d+ - 1\"", play.PlayUntil("Half time"));
                play.Do("tap continueButton");
                Assert.Matches("\"\\d+ - 2\"", play.PlayUntil("\"REDPORT ROVERS "));
                // the post-match overlay, then the fan rank with today's points for the win
                play.Do("wait 8; tap continueButton; wait 5");
                Assert.Matches("\"All time\"\\s+\\(\\d+, \\d+\\)\\s+\"3\"", play.Do("screen"));
            }
            Assert.Contains("POST /api/soccer/player/1/fan/challenge 200", start.Requests);
            Assert.DoesNotContain("Exception", start.Errors);
        }
    }

    [Fact]
    public void Job13_TheMatchPlaysTheScenarioOfTheFanRank()
    {
        using (var start = new Start(true))
        {
            start.Run(PickTeam);
            // two challenges won through the server's API: six fan points, rank 9
            for (int i = 0; i < 2; i++) Challenge(start, "player/1/fan/", 3, "5,10,15");
            using (Start.Session play = start.Open())
            {
                string kickOff = play.Do(ToFixtures + "tap playButton; wait 5; tap playButton; wait 6; screen");
                Assert.Equal(3, Regex.Matches(kickOff, "\\[Body\\]").Count); // rank 9's first half: three defenders
            }
            Assert.DoesNotContain("Exception", start.Errors);
        }
    }

    [Fact]
    public void Job13_TheFanRankAfterALevelChangeShowsTheNewRankAndThePointsStillRequired()
    {
        using (var start = new Start(true))
        {
            start.Run(PickTeam);
            using (Start.Session play = start.Open())
            {
                // While the fixture hub shows: two wins (6 of 12 points, rank 9), then three losses (relegated, 6 of 12 again).
                play.Do(ToFixtures);
                for (int i = 0; i < 2; i++) Challenge(start, "player/1/fan/", 9, "1");
                Assert.Matches("\"Points for level 8:\"\\s+\\(\\d+, \\d+\\)\\s+\"6\"", play.Do("tap rankButton; wait 10; screen"));
                play.Do("tap backButton; wait 3");
                for (int i = 0; i < 3; i++) Challenge(start, "player/1/fan/", -1, "");
                string relegated = play.Do("tap rankButton; wait 10; screen");
                Assert.Matches("\"Level\"\\s+\\(\\d+, \\d+\\)\\s+\"10\"", relegated);
                Assert.Matches("\"Points for level 9:\"\\s+\\(\\d+, \\d+\\)\\s+\"6\"", relegated);
            }
            Assert.DoesNotContain("Exception", start.Errors);
        }
    }

    [Fact]
    public void Job13_TheTeamsFoundAppearInPlace()
    {
        using (var start = new Start(true))
        {
            // a frame at a time from typing: the first row of the results never slides into place
            string screen = start.Run(Anonymous + "tap StickFootballFanChallengeTile(Clone); wait 3; type A"
                + string.Concat(System.Linq.Enumerable.Repeat("; wait 0.02; screen", 20)));
            MatchCollection rows = Regex.Matches(screen, "\"GREENFIELD ATHLETIC\"\\s+(\\(\\d+, \\d+\\))");
            Assert.NotEmpty(rows);
            foreach (System.Text.RegularExpressions.Match row in rows) Assert.Equal("(320, 626)", row.Groups[1].Value);
            Assert.DoesNotContain("Exception", start.Errors);
        }
    }

    [Fact]
    public void Job14_FanLeagueTablesThisWeekLastWeekChampionsFixtures()
    {
        using (var start = new Start(true))
        {
            string screen = start.Run(PickTeam + "tap tableButton; wait 3; screen; tap lastWeekButton; wait 3; screen; tap thisWeekButton; wait 3; "
                + "tap championsButton; wait 3; screen; back; wait 3; tap fixturesButton; wait 3; screen");
            Assert.Contains("\"This week\"", screen);
            Assert.Contains("\"Greenfield Athletic\"", screen);
            Assert.Contains("\"Last week\"", screen);
            Assert.Contains("\"Eastholm Harriers\"", screen);
            Assert.Contains("\"pending\"", screen);
            // last week's position is shared from last week's fixtures too
            Assert.Contains("[open url] twitter://post?message=Redport%20Rovers%20finished%20", start.Run(ToFixtures
                + "tap tableButton; wait 3; tap lastWeekButton; wait 3; tap fixturesButton; wait 3; tap twitterButton; wait 1"));
            // offline the table's request fails, and the player is told
            using (Start.Session play = start.Open(offline: true))
                Assert.Contains("\"Check your internet connection\"", play.Do(ToFixtures + "tap tableButton; wait 3; screen"));
            Assert.DoesNotContain("Exception", start.Errors);
        }
    }

    [Fact]
    public void Job15_MerchandiseShowsOwnedAndLockedItems()
    {
        using (var start = new Start(true))
        {
            start.Run(PickTeam);
            // Two wins posted through the server's API climb a rank, which unlocks the scarf, hat and mug.
            string fan = "player/" + Regex.Match(start.Requests, @"player/(\d+)/fan/status").Groups[1].Value + "/fan/";
            Challenge(start, fan, 9, "1");
            Challenge(start, fan, 9, "1");
            // the mug is the first of the grid's fourth row, a home shirt the first of its first
            string screen = start.Run(ToFixtures + "tap merchButton; wait 3; screen; tap 155 152; wait 2; screen; tap closeButton; wait 1; "
                + "tap 155 648; wait 2; screen");
            Assert.Contains("\"3 / 27\"", screen);
            Assert.Matches("\"MUG\"[^>]*\"Unlocked:\"", screen);
            Assert.Matches("\"HOME SHIRT\"[^>]*\"To unlock:\"", screen);
            // the mug's panel opened twice shares once a tap
            string shared = start.Run(ToFixtures + "tap merchButton; wait 3; tap 155 152; wait 2; tap closeButton; wait 1; tap 155 152; wait 2; "
                + "tap twitterButton; wait 1");
            Assert.Single(Regex.Matches(shared, "twitter://post"));
            Assert.DoesNotContain("Exception", start.Errors);
        }
    }

    [Fact]
    public void Job23_ResultsPlayedOfflineAreSentOldestFirstOnceOnline()
    {
        using (var start = new Start(true))
        {
            start.Run(Anonymous);
            using (Start.Session play = start.Open(offline: true))
            {
                play.Do(Boot + "tap StickFootballWorldDomItem(Clone); wait 2; tap button; wait 2; tap button; wait 3; tap 320 480; wait 3; "
                    + "tap playButton; wait 6");
                play.PlayUntil("Half time");
                play.Do("tap continueButton");
                Assert.Contains("\"Dominated!\"", play.PlayUntil("Dominated!"));
            }
            // the country picked and the level's result
            Assert.Equal(2L, start.Query("SELECT count(*) FROM pendingPosts"));
            int before = start.Requests.Length;
            start.Run(Boot);
            Assert.Matches("POST /api/soccer/player/1/profile 200\\s+POST /api/soccer/player/1/worlddom/1/result 200",
                start.Requests.Substring(before));
            Assert.Equal(0L, start.Query("SELECT count(*) FROM pendingPosts"));
            Assert.DoesNotContain("Exception", start.Errors);
        }
    }
}

/// <summary>Job 14 in the game's world in-process, where two taps can follow each other faster than a reply.</summary>
[Collection(GameWorld.Collection)]
public class FanChallengeTablesTests
{
    // Fixtures tapped straight after last week: last week's late reply is dropped, the fixtures' reply shows.
    [Fact]
    public void Job14_AReplyToAViewLeftBehindIsDropped()
    {
        GameWorld.Open();
        using (new GameServer())
        {
            SettingsStore.storeSetting(SettingsIds.fcTeamId, 1);
            App.instance.StartCoroutine(App.instance.showFanChallengeLeagueTablesMenu());
            GameWorld.Run(2);
            UnityEngine.Input.Tap(UnityEngine.ScreenPrint.Find("lastWeekButton").Value);
            UnityEngine.Input.Tap(UnityEngine.ScreenPrint.Find("fixturesButton").Value);
            GameWorld.Run(2);
            string screen = UnityEngine.ScreenPrint.Print();
            Assert.Contains("[leagueButton]", screen);
            Assert.DoesNotContain("\"Redport Rovers\"", screen);
        }
    }
}
