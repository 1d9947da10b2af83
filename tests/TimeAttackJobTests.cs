using Xunit;

/// <summary>
/// Jobs 11, 12, 18, 19 and 22 (time attack, its tables, the boot room, boot suggestions,
/// achievements), through the start as a player types it.
/// </summary>
public class TimeAttackJobTests
{
    const string SignIn = "wait 6; tap signInAnonymousButton; wait 1; tap anonymousConfirm; wait 3; ";
    const string ToPreMatch = "tap StickFootballAllStarItem(Clone); wait 3; tap 245 805; wait 3; ";

    [Fact]
    public void Job11_TimeAttackIsTimedScoredPostedAndStored()
    {
        using (var start = new Start(true))
        using (Start.Session play = start.Open())
        {
            Assert.Contains("[avatars]", play.Do(SignIn + "tap StickFootballAllStarItem(Clone); wait 3; screen"));
            Assert.Contains("\"Your best score:\"", play.Do("tap 245 805; wait 3; screen"));
            Assert.Matches("\"avatar\": \"\\w+\"", start.Api("player/1/profile")); // the pick, for others
            play.Do("tap playButton; wait 6; tap continueButton");
            Assert.True(play.Shoot(420));
            string match = play.PlayUntil("\"Out of time!\"", false);
            Assert.Contains("\"3\"", match); // the 3-2-1 countdown after 30 s
            Assert.Contains("\"Out of time!\"", match);
            Assert.Contains("\"Purchase failed.\"", play.Do("tap buyTimeButton; wait 1; tap buyButton; wait 3; screen"));
            Assert.Contains("\"Double or nothing?\"", play.Do("tap okButton; wait 1; tap backButton; wait 1; tap continueButton; wait 1; screen"));
            play.Do("tap yesButton");
            Assert.True(play.Shoot(185)); // the golden ball scores: 4,100 + 4,100, doubled
            string post = play.Do("wait 6; tap continueButton; wait 3; screen"); // past the boot suggestion
            Assert.Contains("\"New best!\"", post);
            Assert.Contains("\"16,400\"", post);
            Assert.Contains("POST /api/soccer/player/1/timeattack/result 200", start.Requests);
            Assert.Equal(16400L, start.Query("SELECT score FROM timeAttack WHERE id=?", "best"));
            // back on the pre-match: last and best, and the server's score with a global rank
            string again = play.Do("tap continueButton; wait 4; screen");
            Assert.Contains("\"Your last score:\"", again);
            Assert.Contains("\"16400\"", again);
            Assert.Contains("[globalScoresButton]", again);
            Assert.DoesNotContain("Exception", start.Errors);
        }
    }

    [Fact]
    public void Job11_FriendsRankShowsOnceTheWeekHasAScore()
    {
        using (var start = new Start(true))
        using (Start.Session play = start.Open())
        {
            Assert.DoesNotContain("(530, 635)", play.Do(SignIn + ToPreMatch + "screen")); // no score this week: no friends rank
            // a score this week from another of the player's devices, then back from the friends menu
            start.Api("player/1/timeattack/result", "{\"points\": 5000}");
            Assert.Matches("\"1\" +\\(530, 635\\)", play.Do("tap findFriendsButton; wait 3; tap backButton; wait 3; screen"));
            Assert.DoesNotContain("Exception", start.Errors);
        }
    }

    [Fact]
    public void Job12_TimeAttackTablesComeFromTheServer()
    {
        using (var start = new Start(true))
        using (Start.Session play = start.Open())
        {
            // other players: bob (France), followed, and cat (England, the player's country)
            start.Api("player/registration", "{\"email\": \"bob@example.com\", \"password\": \"secret1\"}");
            start.Api("player/1/profile", "{\"country\": \"France\", \"avatar\": null}");
            start.Api("player/1/timeattack/result", "{\"points\": 9000}");
            start.Api("player/registration", "{\"email\": \"cat@example.com\", \"password\": \"secret1\"}");
            start.Api("player/2/profile", "{\"country\": \"England\", \"avatar\": null}");
            start.Api("player/2/timeattack/result", "{\"points\": 5000}");
            play.Do(SignIn + "tap StickFootballWorldDomItem(Clone); wait 2; tap button; wait 2; tap button; wait 3; back; wait 2");
            start.Api("player/3/follow", "{\"service\": \"garteno\", \"serviceIds\": [\"1\"]}");
            string friends = play.Do(ToPreMatch + "tap friendsScoresButton; wait 3; screen");
            Assert.Contains("\"bob\"", friends);
            Assert.DoesNotContain("\"cat\"", friends);
            string global = play.Do("tap globalTabButton; wait 3; screen");
            Assert.Contains("\"bob\"", global);
            Assert.Contains("\"Score: 5000\"", global);
            string national = play.Do("tap nationalTabButton; wait 3; screen");
            Assert.Contains("\"cat\"", national);
            Assert.DoesNotContain("\"bob\"", national);
            Assert.DoesNotContain("\"cat\"", play.Do("tap lastWeekButton; wait 3; screen"));
            Assert.Contains("GET /api/soccer/player/3/timeattack/regional/previous 200", start.Requests);
            // a tab tapped as the friends table opens, before the friends' scores have come
            play.Do("tap backButton; wait 3; tap friendsScoresButton");
            for (int i = 0; i < 100 && !play.Do("wait 0.02; screen").Contains("[nationalTabButton]"); i++) { }
            string quick = play.Do("tap nationalTabButton; wait 3; screen");
            Assert.Contains("\"cat\"", quick);
            Assert.DoesNotContain("\"bob\"", quick);
            // offline the table's request fails, and the player is told
            using (var offline = new Start(false))
                Assert.Contains("\"No network connection.\"", offline.Run("wait 6; " + ToPreMatch + "tap friendsScoresButton; wait 3; screen"));
            Assert.DoesNotContain("Exception", start.Errors);
        }
    }

    [Fact]
    public void Job18_BootRoomUsesOwnedBootsAndBuyingStaysLocked()
    {
        using (var start = new Start(true))
        {
            start.Run(SignIn);
            // the two achievements the Striker boot asks for, as the game stores them
            start.Query("UPDATE unlockables SET unlocked = ? WHERE id IN (?, ?)", 1, "BeatWorldDomLevel01", "OnlineLogIn");
            using (Start.Session play = start.Open())
            {
                string room = play.Do("wait 6; tap bootsButton; wait 3; screen");
                Assert.Contains("\"Power:\"", room);
                Assert.Contains("\"Striker\"", room);
                Assert.Contains("\"Use\"", room);
                Assert.Matches("\"In use\" +\\(445, 154\\)", play.Do("tap useBuyButton; wait 1; screen"));
                Assert.Contains("\"Purchase failed.\"", play.Do("swipe 320 200 320 700; wait 2; tap 445 431; wait 3; screen"));
                Assert.Equal("0", start.Query("SELECT value FROM purchases WHERE id = ?", "boots_05"));
                string restored = play.Do("tap okButton; wait 1; swipe 320 100 320 900; wait 2; swipe 320 100 320 900; wait 2; "
                    + "swipe 320 100 320 900; wait 2; tap restorePurchasesButton; wait 3; screen");
                Assert.Contains("\"Purchases restored.\"", restored);
            }
            Assert.DoesNotContain("Exception", start.Errors);
        }
    }

    [Fact]
    public void Job19_EveryThirdGameSuggestsTheBetterBootAndUsesIt()
    {
        using (var start = new Start(false))
        {
            start.Run("wait 6");
            // two games played before and the Striker boot earned, as the game stores them
            start.Query("UPDATE settings SET value = ? WHERE id = ?", "3", "numberOfGames");
            start.Query("UPDATE unlockables SET unlocked = ? WHERE id IN (?, ?)", 1, "BeatWorldDomLevel01", "OnlineLogIn");
            using (Start.Session play = start.Open())
            {
                play.Do("wait 6; " + ToPreMatch + "tap playButton; wait 6; tap continueButton");
                play.PlayUntil("\"Out of time!\"", false);
                string suggest = play.Do("tap continueButton; wait 1; tap noButton; wait 2; screen");
                Assert.Contains("\"New boots unlocked!\"", suggest);
                Assert.Contains("\"Striker\"", suggest);
                // "Use them now", then the post-match overlay's continue back to the pre-match and its boots
                string pre = play.Do("tap button; wait 3; tap continueButton; wait 4; screen");
                Assert.Contains("\"Striker\"", pre);
            }
            Assert.DoesNotContain("Exception", start.Errors);
        }
    }

    [Fact]
    public void Job22_AchievementsAreKeptPostedAndUnlockBoots()
    {
        using (var start = new Start(true))
        using (Start.Session play = start.Open())
        {
            play.Do(SignIn);
            // the other achievement the Curler boot asks for, as the game stores it
            start.Query("UPDATE unlockables SET unlocked = ? WHERE id = ?", 1, "InviteFriends");
            play.Do(ToPreMatch + "tap playButton; wait 6; tap continueButton");
            string screen = "";
            for (int i = 0; i < 60 && !screen.Contains("\"Out of time!\""); i++)
            {
                if (screen.Contains("Swipe up through")) play.Do("tap continueButton");
                else if (play.Shoot(i % 2 == 0 ? 420 : 220)) play.Do("wait 1");
                screen = play.Do("screen");
            }
            // double or nothing declined, the boot suggestion and the post-match overlay passed, back to the main menu
            play.Do("tap continueButton; wait 1; tap noButton; wait 2; tap continueButton; wait 3; tap continueButton; wait 4; "
                + "tap backButton; wait 3; screen");
            Assert.Equal(1.0, start.Query("SELECT unlocked FROM unlockables WHERE id = ?", "TimeAttackScore01"));
            Assert.Contains("POST /api/soccer/player/1/achievements 200", start.Requests);
            Assert.NotEqual("0", start.Query("SELECT value FROM purchases WHERE id = ?", "boots_03"));
            Assert.DoesNotContain("Exception", start.Errors);
        }
    }
}
