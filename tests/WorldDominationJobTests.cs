/*
 * Drives the game end to end through scripted command strings, covering world domination, its
 * rankings, pausing and forfeiting, friend search and the update and rating prompts. Each test
 * seeds the server through Start.Api and the stored databases through Start.Query, then sends
 * semicolon-separated taps, waits, typing and screen dumps through a session's Do or the start's
 * Run. The assertions match quoted labels and bracketed button names in the returned dumps, along
 * with the logged requests and errors. Setup has to happen before the script reaches the screen
 * that reads it.
 */
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Jobs 9, 10 (world domination and its rankings), 17 (pause, half time, forfeit), 20 (friends) and 24 (prompts),
/// through the start as a player types it.
/// </summary>
public class WorldDominationJobTests
{
    /// <summary>
    /// Every script that drives a fresh session begins with this six-second wait before its first
    /// tap.
    /// </summary>
    const string Boot = "wait 6; ";
    /// <summary>
    /// The anonymous player takes the next id after the players registered through the API, so
    /// later API calls address it by that number.
    /// </summary>
    const string Anonymous = Boot + "tap signInAnonymousButton; wait 1; tap anonymousConfirm; wait 3; ";
    // the first entry: region and country, each preselected, then the level map
    const string ToLevelMap = "tap StickFootballWorldDomItem(Clone); wait 2; tap button; wait 2; tap button; wait 3; ";
    /// <summary>
    /// The two playButton taps go from the level map to the pre-match and then into the match
    /// itself.
    /// </summary>
    const string ToMatch = Boot + ToLevelMap + "tap playButton; wait 3; tap playButton; wait 5; tap continueButton; ";

    [Fact]
    public void Job09_WorldDominationFromCountryPickToTheNextLevelUnlocked()
    {
        // The API registers one player before the game signs in, so the game's player becomes
        // player 2.
        using (var start = new Start(true))
        using (Start.Session play = start.Open())
        {
            // Set up through the server's API: bob (player 1) scored 4-1 on level 1; the game's player 2 follows him.
            start.Api("player/registration", "{\"email\": \"bob@example.com\", \"password\": \"secret1\"}");
            // The 4-1 result posted here is what the pre-match later shows as "4 - 1" for the
            // followed player.
            start.Api("player/1/worlddom/1/result", "{\"level\": 1, \"stars\": 2, \"goalsFor\": 4, \"goalsAgainst\": 1, \"country\": \"France\"}");
            // The follow has to come after this sign-in, because player 2 does not exist until
            // then.
            play.Do(Anonymous);
            start.Api("player/2/follow", "{\"service\": \"garteno\", \"serviceIds\": [\"1\"]}");
            // Three dumps in one result let a single string cover region, country and map, with 0
            // of 36 stars before any play.
            string picks = play.Do("tap StickFootballWorldDomItem(Clone); wait 2; screen; tap button; wait 2; screen; tap button; wait 3; screen");
            Assert.Contains("\"Select your region\"", picks);
            Assert.Contains("\"Select your country\"", picks);
            Assert.Contains("\"ENG vs SCO\"", picks);
            Assert.Contains("\"0 / 36\"", picks);
            string preMatch = play.Do("tap playButton; wait 3; screen");
            Assert.Contains("\"bob\"", preMatch);
            Assert.Contains("\"4 - 1\"", preMatch);
            play.Do("tap playButton; wait 5");
            Assert.Contains("\"Half time\"", play.PlayUntil("Half time", true));
            play.Do("tap continueButton");
            play.PlayUntil("Dominated!", true);
            string end = play.Do("wait 8; screen");
            // Counts the star labels on the end screen; dominating gives three.
            Assert.Equal(3, Regex.Matches(end, "\"star\"").Count);
            // The query yields a long, hence 3L.
            Assert.Equal(3L, start.Query("SELECT stars FROM worldDom WHERE matchId=?", "worldDom01"));
            Assert.Contains("POST /api/soccer/player/2/worlddom/1/result 200", start.Requests);
            // Continuing advances the map to the next fixture and adds the three stars to the
            // total.
            string map = play.Do("tap continueButton; wait 6; screen");
            Assert.Contains("\"ENG vs GHA\"", map);
            Assert.Contains("\"3 / 36\"", map);
            Assert.DoesNotContain("Exception", start.Errors);
        }
    }

    [Fact]
    public void Job09_WinningTheLastLevelLeavesTheMapInPlay()
    {
        // No API setup here; only CoreData is edited.
        using (var start = new Start(false))
        using (Start.Session play = start.Open())
        {
            play.Do(Boot);
            // a world of one level, as a CoreData whose last level is level 1
            start.Query("CoreData.db", "DELETE FROM matches WHERE id > ?", new object[] { "worldDom01" });
            play.Do(ToLevelMap + "tap playButton; wait 3; tap playButton; wait 5");
            play.PlayUntil("Half time", true);
            play.Do("tap continueButton");
            play.PlayUntil("Dominated!", true);
            // After the last level is won, the rankings tile must still open; its lastWeekButton
            // shows that it did.
            string rankings = play.Do("wait 8; tap continueButton; wait 6; tap MainMenuFanChallengeTile(Clone); wait 3; screen");
            Assert.Contains("[lastWeekButton]", rankings);
            Assert.DoesNotContain("Exception", start.Errors);
        }
    }

    [Fact]
    public void Job09_ALongFriendsListOnThePreMatchStartsAtItsTop()
    {
        using (var start = new Start(true))
        {
            // Set up through the server's API: six players (1 to 6) who scored on level 1; the game's player 7 follows them.
            for (int i = 1; i <= 6; i++)
            {
                // Six registrations take ids 1 to 6, so the game's anonymous player is 7.
                start.Api("player/registration", "{\"email\": \"fr" + i + "@example.com\", \"password\": \"secret1\"}");
                start.Api("player/" + i + "/worlddom/1/result", "{\"level\": 1, \"stars\": 2, \"goalsFor\": 3, \"goalsAgainst\": 1, \"country\": \"France\"}");
            }
            start.Run(Anonymous);
            // A single follow lists all six ids.
            start.Api("player/7/follow", "{\"service\": \"garteno\", \"serviceIds\": [\"1\", \"2\", \"3\", \"4\", \"5\", \"6\"]}");
            string preMatch = start.Run(Boot + ToLevelMap + "tap playButton; wait 3; screen");
            // fr1 must sit at the first row's resting place, meaning the list is not scrolled.
            Assert.Matches("\"fr1\"\\s+\\(110, 736\\)", preMatch);
            Assert.DoesNotContain("Exception", start.Errors);
        }
    }

    [Fact]
    public void Job22_DominatingLevelFourMeetsTheStrikerBootsConditionAtOnce()
    {
        using (var start = new Start(false))
        using (Start.Session play = start.Open())
        {
            play.Do(Boot);
            // levels 1 to 3 dominated and the map on level 4, as the game stores them
            for (int level = 1; level <= 3; level++)
                start.Query("INSERT INTO worldDom VALUES (?, ?, ?, ?, ?)", "worldDom0" + level, 3, 0, 1, 3);
            // The stored tile selection puts the map on level 4 when it opens.
            start.Query("INSERT OR REPLACE INTO settings VALUES (?, ?)", "worldDomLastSelectedTile", "3");
            play.Do(ToLevelMap + "tap 320 480; wait 3; tap playButton; wait 5");
            play.PlayUntil("Half time");
            play.Do("tap continueButton");
            play.PlayUntil("golden ball"); // a draw: the golden ball decides
            play.Do("tap continueButton");
            play.PlayUntil("Dominated!");
            string room = play.Do("wait 8; tap continueButton; wait 6; back; wait 3; tap bootsButton; wait 3; screen");
            // The condition's text must follow its "done" mark with no other quoted label in
            // between.
            Assert.Matches("\"done\"[^\"]+\"Dominate World Domination level 4\"", room);
            Assert.DoesNotContain("Exception", start.Errors);
        }
    }

    [Fact]
    public void Job10_WorldRankingsThisWeekLastWeekAndAllTime()
    {
        using (var start = new Start(true))
        {
            // Set up through the server's API: another player scored 7 goals for France this week.
            start.Api("player/auth", "{\"method\": \"device\", \"deviceId\": \"other\"}");
            start.Api("player/1/worlddom/1/result", "{\"level\": 1, \"stars\": 3, \"goalsFor\": 7, \"goalsAgainst\": 1, \"country\": \"France\"}");
            // Splitting on "> screen" leaves the text before the first dump at index 0, so indexes
            // 1 to 3 are the three dumps; the thisWeek tap takes none.
            string[] screens = start.Run(Anonymous + ToLevelMap + "tap MainMenuFanChallengeTile(Clone); wait 3; screen; "
                + "tap lastWeekButton; wait 2; screen; tap thisWeekButton; wait 2; tap allTimeButton; wait 2; screen").Split(new[] { "> screen" }, System.StringSplitOptions.None);
            Assert.Matches("\"France\"[^\"]+\"7\"", screens[1]);
            // The countdown shows four two-digit groups separated by colons.
            Assert.Matches("\"\\d\\d:\\d\\d:\\d\\d:\\d\\d\"", screens[1]);
            Assert.Contains("\"Last week\"", screens[2]);
            // The result was posted this week, so last week's board has no France.
            Assert.DoesNotContain("\"France\"", screens[2]);
            Assert.Contains("\"All time\"", screens[3]);
            Assert.Matches("\"France\"[^\"]+\"7\"", screens[3]);
            Assert.Contains("GET /api/soccer/player/2/fanchallenge/alltime 200", start.Requests);
            // offline the three boards' requests fail, and the player is told once
            using (Start.Session play = start.Open(offline: true))
                Assert.Single(Regex.Matches(play.Do(Boot + "tap StickFootballWorldDomItem(Clone); wait 3; tap MainMenuFanChallengeTile(Clone); wait 3; screen"),
                    "\"No network connection.\""));
            Assert.DoesNotContain("Exception", start.Errors);
        }
    }

    [Fact]
    public void Job17_PauseSoundHalfTimeRestartAndForfeit()
    {
        using (var start = new Start(false))
        using (Start.Session play = start.Open())
        {
            play.Do(ToMatch);
            // The taps run with no wait, so the pause screen must already show the mute.
            string paused = play.Do("tap pauseButton; tap soundButton; screen");
            Assert.Contains("\"Paused\"", paused);
            Assert.Contains("\"Resume\"", paused);
            Assert.Contains("\"Restart\"", paused);
            Assert.Contains("\"off\"", paused);
            // The mute is stored as the string "1".
            Assert.Equal("1", start.Query("SELECT value FROM settings WHERE id=?", "isMuted"));
            play.Do("tap resumeButton");
            // At half time the clock reads 45.000.
            Assert.Contains("\"45.000\"", play.PlayUntil("Half time", false));
            // the back key pauses too; restart plays the match again from the kick-off
            string restarted = play.Do("tap continueButton; wait 3; back; tap restartButton; wait 5; screen");
            Assert.Contains("\"0 - 0\"", restarted);
            // After the restart the clock must be below ten seconds, for example "03.120".
            Assert.Matches("\"0\\d\\.\\d{3}\"", restarted);
            string asked = play.Do("tap pauseButton; tap forfeitButton; screen; tap noButton; screen");
            Assert.Contains("\"Forfeit the match?\"", asked);
            // Only the dump after declining is checked, and it must show the pause menu again.
            Assert.Contains("[resumeButton]", asked.Substring(asked.LastIndexOf("> screen")));
            string map = play.Do("tap forfeitButton; tap yesButton; wait 5; screen");
            Assert.Contains("\"ENG vs SCO\"", map);
            // A forfeit stores no world domination result, so the table stays empty.
            Assert.Equal(0L, start.Query("SELECT count(*) FROM worldDom"));
            Assert.DoesNotContain("Exception", start.Errors);
        }
    }

    [Fact]
    public void Job20_FindAFriendByNameAndFollow()
    {
        using (var start = new Start(true))
        {
            // Set up through the server's API: a second player, bob.
            start.Api("player/registration", "{\"email\": \"bob@example.com\", \"password\": \"secret1\"}");
            // The API registered one player first, so the account created here is player 2,
            // matching the follow request.
            string screen = start.Run(Boot + "tap garteNoButton; wait 2; tap createAccountButton; wait 2; tap emailArea; type ann@example.com; "
                + "tap passwordArea; type secret1; tap createAccountButton; wait 3; " + ToLevelMap + "tap playButton; wait 3; "
                + "tap garteNoButton; wait 3; tap textArea; type bo; tap searchButton; wait 3; tap followButton; wait 3; "
                + "tap cancelButton; wait 2; back; wait 3; tap addMoreFriendsButtons; wait 3; screen");
            // Only the final dump, the friends screen, is checked.
            string friends = screen.Substring(screen.LastIndexOf("> screen"));
            Assert.Matches("\"bob\"[^\"]+\"Following\"", friends);
            Assert.Contains("[facebookButton]", friends); // the Android buttons: no Game Center
            Assert.DoesNotContain("[gameCenterButton]", friends);
            Assert.Contains("POST /api/soccer/player/2/follow 200", start.Requests);
            Assert.DoesNotContain("Exception", start.Errors);
        }
    }

    [Fact]
    public void Job20_ALongSearchResultAppearsInPlace()
    {
        using (var start = new Start(true))
        {
            // Set up through the server's API: six players, bo1 to bo6.
            for (int i = 1; i <= 6; i++)
                start.Api("player/registration", "{\"email\": \"bo" + i + "@example.com\", \"password\": \"secret1\"}");
            // a frame at a time from the search: the first row never slides into place
            string screen = start.Run(Boot + "tap garteNoButton; wait 2; tap createAccountButton; wait 2; tap emailArea; type ann@example.com; "
                + "tap passwordArea; type secret1; tap createAccountButton; wait 3; " + ToLevelMap + "tap playButton; wait 3; "
                + "tap garteNoButton; wait 3; tap textArea; type bo; tap searchButton" + string.Concat(System.Linq.Enumerable.Repeat("; wait 0.02; screen", 20)));
            // Captures the coordinates that follow each bo1 label in every dump.
            MatchCollection rows = Regex.Matches(screen, "\"bo1\"\\s+(\\(\\d+, \\d+\\))");
            Assert.NotEmpty(rows);
            // Each frame must show bo1 at the same resting place, so the row never moves.
            foreach (System.Text.RegularExpressions.Match row in rows) Assert.Equal("(110, 736)", row.Groups[1].Value);
            Assert.DoesNotContain("Exception", start.Errors);
        }
    }

    [Fact]
    public void Job24_UpdateRequiredAndTheRatingPrompt()
    {
        using (var start = new Start(false))
        {
            // The first start copies CoreData.db; its copy then asks for a newer version of world domination.
            // Stored setting: two time attack plays so far, so the next one reaches the first rating milestone.
            start.Run(Boot);
            // Raising the minimum version to 9.0.0 makes the running game too old for world
            // domination.
            start.Query("CoreData.db", "UPDATE config SET value=? WHERE id=?", new object[] { "9.0.0", "worldDomMinimumVersion" });
            // The next time attack play makes three.
            start.Query("INSERT OR REPLACE INTO settings VALUES (?, ?)", "timeAttackPlayedTimes", "2");
            using (Start.Session play = start.Open())
            {
                string update = play.Do(Boot + "tap StickFootballWorldDomItem(Clone); wait 2; screen");
                Assert.Contains("\"Update required\"", update);
                Assert.Contains("\"Please update the game to play WORLD DOMINATION.\"", update);
                // Dismissing the update prompt, the script switches to time attack and starts a
                // match.
                play.Do("tap notNowButton; wait 2; tap StickFootballAllStarItem(Clone); wait 3; tap 95 805; wait 3; tap playButton; wait 5; tap continueButton");
                Assert.True(play.Shoot(420));
                play.PlayUntil("Out of time!", false);
                // Passing the end-of-match screens leads to the rating prompt.
                string rating = play.Do("tap continueButton; wait 3; tap noButton; wait 3; tap continueButton; wait 3; screen");
                Assert.Contains("\"Rate the game\"", rating);
                // the back key dismisses the prompt as "not now" does, without opening the store
                string dismissed = play.Do("back; wait 2; screen");
                // No "[open url]" entry appears, so the store was not opened.
                Assert.DoesNotContain("[open url]", dismissed);
                Assert.DoesNotContain("\"Rate the game\"", dismissed);
            }
            Assert.DoesNotContain("Exception", start.Errors);
        }
    }
}
