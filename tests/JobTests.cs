/*
 * Drives the whole game through the Start helper with scripts of player input ("wait", "tap",
 * "type", "swipe", "back", "screen"), one or two short tests per job number, and checks the
 * printed screens, the server's request log, Progress.db and the error log. Scripts are built by
 * joining the constant prefixes, so each test begins with the splash and reaches the main menu
 * before its own steps. Account tests use two Starts, the second made from the first, and expect
 * an account made by the first to be known when the second signs in. MatchJobTests opens a Session
 * on a Start and plays a match step by step.
 */
using System.Linq;
using Xunit;

/// <summary>
/// One short test a job (the numbers of the jobs list), through the start as a player types it.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Six seconds covers the splash: Job01 still sees it at one second and sees the main menu by
    /// six.
    /// </summary>
    const string Boot = "wait 6; ";
    /// <summary>
    /// garteNoButton leads from the main menu to the sign-in form; each tap is followed by a wait
    /// so the next tap lands on the new menu.
    /// </summary>
    const string ToSignIn = Boot + "tap garteNoButton; wait 2; ";
    const string CreateAnn = ToSignIn + "tap createAccountButton; wait 2; tap emailArea; type ann@example.com; "
        + "tap passwordArea; type secret1; tap createAccountButton; wait 3; ";

    /// <summary>
    /// Has no Boot of its own so it can follow other steps, as after loginButton in Job06, and ends
    /// with a screen print for the caller to check.
    /// </summary>
    static string SignIn(string email, string password)
    {
        return "tap garteNoButton; wait 2; tap emailArea; type " + email + "; tap passwordArea; type " + password
            + "; tap signInButton; wait 3; screen; ";
    }

    [Fact]
    public void Job01_StartShowsTheSplashThenTheMainMenuOffline()
    {
        using (var start = new Start(false))
        {
            string screen = start.Run("wait 1; screen; wait 5; screen");
            Assert.Contains("All rights reserved", screen);
            Assert.Contains("\"World Domination\"", screen);
            Assert.Equal("2.0.7.6", start.Query("SELECT value FROM settings WHERE id=?", "version"));
            Assert.DoesNotContain("Exception", start.Errors);
        }
    }

    [Fact]
    public void Job02_FirstRunPlaysAnonymouslyByDeviceId()
    {
        using (var start = new Start(true))
        {
            string screen = start.Run(Boot + "screen; tap signInAnonymousButton; wait 1; tap anonymousConfirm; wait 3; screen");
            Assert.Contains("\"Play anonymously\"", screen);
            Assert.Contains("\"Player1\"", screen);
            Assert.Contains("POST /api/soccer/player/auth 200", start.Requests);
            Assert.DoesNotContain("Exception", start.Errors);
        }
    }

    [Fact]
    public void Job03_SignInChecksThePasswordOnTheServer()
    {
        using (var first = new Start(true))
        using (var second = new Start(first))
        {
            first.Run(CreateAnn);
            // With the wrong password the sign-in does not go through; the player gets a dialog
            // with an OK button.
            string wrong = second.Run(Boot + SignIn("ann@example.com", "wrong12"));
            Assert.Contains("\"OK\"", wrong);
            Assert.Contains("\"ann\"", second.Run(Boot + SignIn("ann@example.com", "secret1")));
            Assert.DoesNotContain("Exception", second.Errors);
        }
    }

    [Fact]
    public void Job03_ASecondTapOnThePasswordKeepsWhatWasTyped()
    {
        using (var first = new Start(true))
        using (var second = new Start(first))
        {
            first.Run(CreateAnn);
            // The second tap on passwordArea must keep secret1; if it cleared the field, the
            // sign-in would fail and "ann" would not appear.
            Assert.Contains("\"ann\"", second.Run(Boot + "tap garteNoButton; wait 2; tap emailArea; type ann@example.com; "
                + "tap passwordArea; type secret1; tap passwordArea; tap signInButton; wait 3; screen"));
        }
    }

    [Fact]
    public void Job04_CreateAccountShowsTheNameAndRefusesATakenEmail()
    {
        using (var first = new Start(true))
        using (var second = new Start(first))
        {
            Assert.Contains("\"ann\"", first.Run(CreateAnn + "screen"));
            Assert.Contains("already in use", second.Run(CreateAnn + "screen"));
            Assert.DoesNotContain("Exception", second.Errors);
        }
    }

    [Fact]
    public void Job05_ResetPasswordShowsEmailSent()
    {
        using (var start = new Start(true))
        {
            string screen = start.Run(ToSignIn + "tap forgotPasswordButton; wait 2; tap emailArea; type zed@example.com; "
                + "tap resetPasswordButton; wait 3; screen");
            Assert.Contains("We have sent you an email", screen);
            Assert.Contains("POST /api/soccer/player/passwordreset 200", start.Requests);
        }
    }

    [Fact]
    public void Job06_LoginConflictAsksWhetherToSwitch()
    {
        using (var first = new Start(true))
        using (var second = new Start(first))
        {
            first.Run(CreateAnn);
            second.Run(Boot + "tap signInAnonymousButton; wait 1; tap anonymousConfirm; wait 3");
            // The player says no to the switch, then backs out twice to the screen that shows the
            // player's name.
            string kept = second.Run(Boot + "tap loginButton; wait 2; " + SignIn("ann@example.com", "secret1") + "tap noButton; wait 2; tap backButton; wait 2; tap backButton; wait 2; screen");
            Assert.Contains("Switch to ann?", kept);
            // Only the last screen print is checked, so the second Start's anonymous Player2 must
            // still be signed in after the refusal.
            Assert.Contains("\"Player2\"", kept.Substring(kept.LastIndexOf("> screen")));
            string switched = second.Run(Boot + "tap loginButton; wait 2; " + SignIn("ann@example.com", "secret1") + "tap yesButton; wait 3; screen");
            Assert.Contains("\"ann\"", switched.Substring(switched.LastIndexOf("> screen")));
            Assert.DoesNotContain("Exception", second.Errors);
        }
    }

    [Fact]
    public void Job07_SocialLoginsFailAndLeaveThePlayerOnTheLoginMenu()
    {
        using (var start = new Start(true))
        {
            // Both social logins fail, and the login menu with its "Play anonymously" choice is
            // still up.
            string screen = start.Run(Boot + "tap facebookButton; wait 2; tap googlePlusButton; wait 2; screen");
            Assert.Contains("\"Play anonymously\"", screen);
            Assert.DoesNotContain("Exception", start.Errors);
        }
    }

    [Fact]
    public void Job08_MainMenuCarouselAndBackAsksToQuit()
    {
        using (var start = new Start(false))
        {
            // A swipe from x 500 to x 150 turns the carousel one way; back on the main menu asks
            // to quit, and yes prints "[quit]".
            string screen = start.Run(Boot + "screen; swipe 500 480 150 480; wait 2; screen; back; wait 1; screen; tap yesButton; wait 1");
            Assert.Contains("\"Fan Challenge\"", screen);
            Assert.Contains("\"offline\"", screen);
            Assert.Contains("\"Time Attack\"", screen);
            Assert.Contains("Quit the game?", screen);
            Assert.Contains("[quit]", screen);
            Assert.DoesNotContain("Exception", start.Errors);
        }
    }

    [Fact]
    public void Job08_ANudgeWhileTheCarouselSnapsBackCarriesOn()
    {
        using (var start = new Start(false))
        {
            // a short nudge toward Time Attack snaps back; a second one during that snap goes on to Time Attack
            string screen = start.Run(Boot + "swipe 330 480 300 480; wait 1.1; swipe 330 480 300 480; wait 3; screen");
            // Time Attack at (320, 480) means it ended at the carousel's centre and did not snap
            // back a second time.
            Assert.Matches("\"Time Attack\"\\s+\\(320, 480\\)", screen);
            Assert.DoesNotContain("Exception", start.Errors);
        }
    }

    [Fact]
    public void Job21_HelpHubPagesAndLinks()
    {
        using (var start = new Start(false))
        {
            string screen = start.Run(Boot + "tap helpButton; wait 2; screen; tap aboutUsButton; wait 2; screen; back; wait 2; "
                + "tap helpButton; wait 1; tap moreGamesButton; wait 1; tap howToButton; wait 2; screen");
            Assert.Contains("\"v2.0.7.6 b429\"", screen);
            Assert.Contains("[open url] http://www.sports-server.example/mobile/", screen);
            Assert.Contains("[open url] market://", screen);
            Assert.DoesNotContain("Exception", start.Errors);
        }
    }

    [Fact]
    public void Job21_ChangeFanTeamOfflineAsksToCheckTheConnection()
    {
        // Offline, changing the fan team cannot reach the server, so the player is told to check
        // the connection.
        using (var start = new Start(false))
            Assert.Contains("\"Check your internet connection\"", start.Run(Boot + "tap helpButton; wait 2; tap changeFanTeamButton; wait 4; screen"));
    }
}

public class MatchJobTests
{
    /// <summary>
    /// Picks World Domination, passes two menus, taps the screen centre to pick a country, kicks
    /// off, and taps Continue on the first overlay.
    /// </summary>
    const string ToWorldDomMatch = "wait 6; tap StickFootballWorldDomItem(Clone); wait 2; tap button; wait 2; tap button; wait 3; "
        + "tap 320 480; wait 3; tap playButton; wait 6; tap continueButton";

    [Fact]
    public void Job16_SwipeThroughTheBallScoresAndTheHudCounts()
    {
        using (var start = new Start(false))
        using (Start.Session play = start.Open())
        {
            play.Do(ToWorldDomMatch);
            // Fifteen prints 0.1 s apart cover 1.5 s of the ball's flight, so a short-lived
            // message such as "Goal!" is caught whenever it shows.
            string flight = string.Join("; ", Enumerable.Repeat("wait 0.1; screen", 15));
            Assert.True(play.Shoot(420));
            Assert.Contains("\"Goal!\"", play.Do(flight));
            // A newline separates steps just as a semicolon does; after two seconds the goal
            // message is gone and the score reads 1 - 0.
            string screen = play.Do("wait 2\nscreen");
            Assert.Contains("\"1 - 0\"", screen);
            Assert.DoesNotContain("\"Goal!\"", screen);
            // a harder swipe rises to the bar
            Assert.True(play.Shoot(420, 300));
            Assert.Contains("\"Hit the crossbar!\"", play.Do(flight));
            // A swipe at 900 goes wide, so the score is still 1 - 0 one and a half seconds later.
            Assert.True(play.Shoot(900));
            screen = play.Do("wait 1.5\nscreen");
            Assert.Contains("\"1 - 0\"", screen);
            Assert.DoesNotContain("Exception", start.Errors);
        }
    }
}
