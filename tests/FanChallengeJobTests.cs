using System.Net;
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

    static void Do(Start.Session play, string commands)
    {
        foreach (string command in commands.Split(new[] { "; " }, System.StringSplitOptions.RemoveEmptyEntries)) play.Do(command);
    }

    /// <summary>Shoots at every ball, past the how-to, until the screen shows the text; gives that screen.</summary>
    static string PlayUntil(Start.Session play, string text)
    {
        for (int i = 0; i < 100; i++)
        {
            string screen = play.Do("screen");
            if (screen.Contains(text)) return screen;
            if (screen.Contains("Swipe up through")) play.Do("tap continueButton");
            else if (screen.Contains("Ball(Clone)]") && play.Shoot(420)) play.Do("wait 1");
            else play.Do("wait 0.5");
        }
        return "";
    }

    /// <summary>The server stand-in's HTTP API, for other players' data.</summary>
    static WebClient Api(Start start)
    {
        return new WebClient { Proxy = null, BaseAddress = Regex.Match(start.Requests, @"http://127\.0\.0\.1:\d+/").Value + "api/soccer/" };
    }

    /// <summary>Plays the fan's open challenge on the server with this score.</summary>
    static void Challenge(WebClient api, string fan, int score, string goals)
    {
        string id = Regex.Match(api.DownloadString(fan + "challenge"), "\"challengeId\": (\\d+)").Groups[1].Value;
        api.UploadString(fan + "challenge", "{\"challengeId\": " + id + ", \"score\": " + score + ", \"goals\": \"" + goals + "\"}");
    }

    static void NoScriptErrors(Start start) { Assert.DoesNotContain("Exception", start.Errors); }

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
            WebClient api = Api(start);
            for (int i = 0; i < 2; i++)
            {
                string fan = "player/" + Regex.Match(api.UploadString("player/auth", "{\"method\": \"device\", \"deviceId\": \"rival" + i + "\"}"),
                    "\"playerId\": (\\d+)").Groups[1].Value + "/fan/";
                api.UploadString(fan + "team", "{\"teamId\": 1}");
                string opponent = Regex.Match(api.DownloadString(fan + "status"), "\"opponentTeam\": {[^}]*\"id\": (\\d+)").Groups[1].Value;
                api.UploadString(fan + "team", "{\"teamId\": " + opponent + "}");
                Challenge(api, fan, 2, "20,70");
            }
            using (Start.Session play = start.Open())
            {
                Do(play, ToFixtures + "tap playButton; wait 5");
                string drawn = play.Do("screen");
                Do(play, "tap swapOpponentButton; wait 4");
                string swapped = play.Do("screen");
                Assert.Contains("[swapOpponentButton]", drawn);
                Assert.DoesNotContain("[swapOpponentButton]", swapped);
                Assert.NotEqual(Regex.Match(drawn, "\"Player[23]\"").Value, Regex.Match(swapped, "\"Player[23]\"").Value);
                Do(play, "tap playButton; wait 6");
                Assert.Matches("\"\\d+ - 1\"", PlayUntil(play, "Half time"));
                play.Do("tap continueButton");
                Assert.Matches("\"\\d+ - 2\"", PlayUntil(play, "\"REDPORT ROVERS "));
                // the post-match overlay, then the fan rank with today's points for the win
                Do(play, "wait 8; tap continueButton; wait 5");
                Assert.Matches("\"All time\"\\s+\\(\\d+, \\d+\\)\\s+\"3\"", play.Do("screen"));
            }
            Assert.Contains("POST /api/soccer/player/1/fan/challenge 200", start.Requests);
            NoScriptErrors(start);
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
            NoScriptErrors(start);
        }
    }

    [Fact]
    public void Job15_MerchandiseShowsOwnedAndLockedItems()
    {
        using (var start = new Start(true))
        {
            start.Run(PickTeam);
            // Two wins posted through the server's API climb a rank, which unlocks the scarf, hat and mug.
            WebClient api = Api(start);
            string fan = "player/" + Regex.Match(start.Requests, @"player/(\d+)/fan/status").Groups[1].Value + "/fan/";
            Challenge(api, fan, 9, "1");
            Challenge(api, fan, 9, "1");
            // the mug is the first of the grid's fourth row, a home shirt the first of its first
            string screen = start.Run(ToFixtures + "tap merchButton; wait 3; screen; tap 155 152; wait 2; screen; tap closeButton; wait 1; "
                + "tap 155 648; wait 2; screen");
            Assert.Contains("\"3 / 27\"", screen);
            Assert.Matches("\"MUG\"[^>]*\"Unlocked:\"", screen);
            Assert.Matches("\"HOME SHIRT\"[^>]*\"To unlock:\"", screen);
            NoScriptErrors(start);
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
                Do(play, Boot + "tap StickFootballWorldDomItem(Clone); wait 2; tap button; wait 2; tap button; wait 3; tap 320 480; wait 3; "
                    + "tap playButton; wait 6");
                PlayUntil(play, "Half time");
                play.Do("tap continueButton");
                Assert.Contains("\"Dominated!\"", PlayUntil(play, "Dominated!"));
            }
            // the country picked and the level's result
            Assert.Equal(2L, start.Query("SELECT count(*) FROM pendingPosts"));
            int before = start.Requests.Length;
            start.Run(Boot);
            Assert.Matches("POST /api/soccer/player/1/profile 200\\s+POST /api/soccer/player/1/worlddom/1/result 200",
                start.Requests.Substring(before));
            Assert.Equal(0L, start.Query("SELECT count(*) FROM pendingPosts"));
            NoScriptErrors(start);
        }
    }
}
