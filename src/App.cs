/*
 * Drives the menu flow of the front-end scene through one App instance that keeps a stack of Menu
 * objects, whose top is the visible screen. Most navigation coroutines tween the top menu out,
 * poll its tweening flag every 0.1 seconds and deactivate it. They then build the next menu
 * through MenuManager, init it, push it and tween it in. Back methods pop and destroy the top and
 * reveal the menu beneath. Startup in init picks the first screen from login state, a returning
 * match config or a push notification, and a shared modeChangeInProgress flag blocks overlapping
 * game-mode entries.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The single App instance, reached through App.instance. Most public methods only start
/// coroutines, so their effects arrive over later frames rather than on return.
/// </summary>
public class App : MonoBehaviour
{
    /// <summary>
    /// Set by enterWorldDomMode, enterTimeAttackMode and enterFanChallengeMode, and cleared by the
    /// show coroutine each of them ends in. Repeated entry calls are ignored until the target menu
    /// has been pushed.
    /// </summary>
    private bool modeChangeInProgress;

    public static readonly bool USE_GAMECENTER_PHOTO = false;
    
    /// <summary>
    /// Static, so it keeps its value across scene loads. It is true only until the first init
    /// outside the Game scene, which shows the splash overlay and then sets it false.
    /// </summary>
    public static bool comeFromSplash = true;

    private static GameModes gameMode;

    /// <summary>
    /// Set by the first Awake only; a later App's Awake leaves it unchanged and skips init.
    /// </summary>
    private static App _instance;
    public static App instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// Navigation history. The top is the menu on screen, and menus below it stay on the stack
    /// deactivated so going back can reactivate them. Menus popped off are destroyed by the method
    /// that pops them.
    /// </summary>
    private Stack<Menu> menus = new Stack<Menu>();

    /// <summary>
    /// Records which path opened the login menu, so loginDone knows whether to rebuild around the
    /// main menu or return to the menu beneath.
    /// </summary>
    private enum LoginFlow
    {
        FirstRun,
        FirstLogin,
        Login,
        Logout,
        FindFriends,
    }
    private LoginFlow loginFlow;

    /// <summary>
    /// True while init runs. Coroutines started from init check it to skip the overlay fade-in,
    /// because no menu is on screen yet to cover.
    /// </summary>
    private bool initialising;
    private TransitionOverlay transitionOverlay;
    private SplashTransitionOverlay splashTransitionOverlay;

    private void Awake()
    {
        // Only the first App to wake becomes the instance and runs init.
        if (_instance == null)
        {
            _instance = this;
            _instance.init();
        }
    }

    /// <summary>
    /// squareSprite is tinted with a team colour by SetMenuBackgroundColour; bgSprite is the
    /// default background, shown with a white tint.
    /// </summary>
    public Sprite squareSprite;
    public Sprite bgSprite;

    /// <summary>
    /// Builds the scene's first menu state. The transition overlay is fetched before any branch
    /// because the coroutines started below use it. Unity runs a coroutine's first segment inside
    /// StartCoroutine, so a coroutine with no yield on that path has already pushed its menu before
    /// the overlay choice at the end is made.
    /// </summary>
    private void init()
    {
        // In the Game scene no menus are built; the method only clears initialising and returns.
        if(Application.loadedLevelName == "Game")
        {
            // Cleanup
            initialising = false;
            return;
        }

        // Do not interrupt
        initialising = true;

        bool loggedIn = SettingsStore.retrieveSetting<bool>(SettingsIds.isSignedIn);
        RequireMenuBackground();

        // Store transition overlay
        transitionOverlay = MenuManager.instance.getTransitionOverlay();
				transitionOverlay.init();
        // Parents the overlay under this object.
        transitionOverlay.transform.parent = transform;
        // Starts true and is cleared only when there is no notification or deep link, or its type is
        // unknown. Returning from a match with a match config keeps it true, so that path fades
        // out instead of playing the splash animation.
        bool isFromDeeplink = true;

        // Login or not, depending on status
        if (!loggedIn && JsonRequest.isOnline)
        {
            // This branch leaves isFromDeeplink true, so the splash below fades out to reveal the
            // first-run login menu instead of animating to the main menu.
            loginPlayerFirstRun();
        }
        else
        {
            // An empty stored name is replaced with the string store's offlinePlayer entry. A null
            // stored name does not equal string.Empty and is left alone.
            if (!loggedIn && SettingsStore.retrieveSetting<string>(SettingsIds.playerFullName) == string.Empty)
            {
                SettingsStore.storeSetting(SettingsIds.playerFullName, StringsStore.retrieve("offlinePlayer"));
            }
            // A current match with a config means the menus were rebuilt after a match. The
            // config's gameMode string picks the menu to return to, and any other gameMode value
            // starts no menu here.
            if(MatchManager.instance.currentMatch != null && MatchManager.instance.currentMatch.matchConfig != null)
            {
                if(MatchManager.instance.currentMatch.matchConfig.gameMode == "worldDom")
                {
                    // Passing true makes the World Dom menu resume from the match's item instead
                    // of tweening in.
                    StartCoroutine(showWorldDomMenuCoroutine(true));
                }
                else if (MatchManager.instance.currentMatch.matchConfig.gameMode == "allStar")
                {
                    StartCoroutine(showTimeAttackPreMatchMenuCoroutine());
                }
                else if (MatchManager.instance.currentMatch.matchConfig.gameMode == "fanChallenge")
                {
                    StartCoroutine(showFanChallengeFanRankMenu());
                }
            }
            else
            {
				// deep linking
                IDictionary[] notifications = NotificationsManager.getNotifications();
                // Only the first notification is read. clearAllNotifications then removes all of
                // them, so any other pending notifications are never handled.
                if (notifications != null && notifications.Length > 0)
                {
                    IDictionary notif = notifications[0];
                    string message = "\nNotification\n";
                    // Each key and value pair is written to the log on its own indented line.
                    foreach (DictionaryEntry e in notif)
                        message += "  " + e.Key.ToString() + " : " + e.Value.ToString() + "\n";
                    Debug.Log(message);

                    NotificationsManager.clearAllNotifications();

                    // A menuDeeplink of fanChallengeHomepage or timeAttackMenu enters that mode
                    // through the same version and setup gates as a tap. Any other value, or no
                    // key, counts as no deep link.
                    if (notif.Contains("menuDeeplink"))
                    {
                        string type = (string)notif["menuDeeplink"];
                        if (type == "fanChallengeHomepage")
                        {
                            enterFanChallengeMode();
                        }
                        else if(type == "timeAttackMenu")
                        {
                            enterTimeAttackMode();
                        }
                        else
                        {
                            isFromDeeplink = false;
                        }
                    }
                    else
                    {
                        isFromDeeplink = false;
                    }

                    // The analytics event is sent whenever the notification has a type key,
                    // whether or not its menuDeeplink was recognised.
                    if (notif.Contains("type"))
                    {
                        string eventLog = "Push notification opened";
                        Dictionary<string, string> eventLogParam = new Dictionary<string, string>();
                        eventLogParam.Add("type", (string)notif["type"]);
                        FlurryAnalytics.logEventWithParameters(eventLog, eventLogParam, false);
                    }
                }
                else
                {
                    isFromDeeplink = false;
                }
            }
        }

        // Need to fade the menu in a bit at first to hide the transition out of the game
        if (comeFromSplash)
        {
            // Cleared before branching, so any later init in this process takes the plain overlay
            // fade path.
            comeFromSplash = false;
            splashTransitionOverlay = MenuManager.instance.instantiateSplashTransitionOverlay();
            splashTransitionOverlay.transform.parent = transform;
            splashTransitionOverlay.init();

            // The ordinary transition overlay is hidden while the splash overlay is up.
            transitionOverlay.gameObject.SetActive(false);
            splashTransitionOverlay.gameObject.SetActive(true);

            // If init already put a menu up (match return, recognised deep link or first-run
            // login), the splash only fades away. Otherwise its animation plays, and
            // tweenSplashToMainMenu builds the main menu when it ends.
            if (isFromDeeplink)
            {
                splashTransitionOverlay.fadeComplete += splashFadedOut;
                splashTransitionOverlay.fadeOut();
            }
            else
            {
                splashTransitionOverlay.onAnimationEnded += tweenSplashToMainMenu;
                splashTransitionOverlay.playAnimation();
            }
        }
        else
        {
            // Later inits, such as the one after returning from the Game scene, just fade the
            // ordinary overlay out.
            transitionOverlay.gameObject.SetActive(true);
            transitionOverlay.fadeOut();
        }

        initialising = false;
    }

    /// <summary>
    /// Creates the background at most once and reuses it afterwards, so fadeInBackground and
    /// fadeOutBackground can call this on every use.
    /// </summary>
    public void RequireMenuBackground()
    {
        if (background == null)
        {
            background = MenuManager.instance.instantiateBackgroundMenu();
        }
    }

    /// <summary>
    /// End of the splash fade path. The splash overlay is destroyed, and the ordinary overlay is
    /// reactivated at alpha 0 so later fadeIn calls start from transparent.
    /// </summary>
    private void splashFadedOut()
    {
        splashTransitionOverlay.gameObject.SetActive(false);
        Destroy(splashTransitionOverlay.gameObject);
        transitionOverlay.gameObject.SetActive(true);
        transitionOverlay.setAlpha(0);
        comeFromSplash = false;
    }

    /// <summary>
    /// Unsubscribes before destroying the splash overlay so the handler cannot run again. The main
    /// menu then becomes the first stack entry and tweens in from the splash.
    /// </summary>
    private void tweenSplashToMainMenu()
    {
        splashTransitionOverlay.onAnimationEnded -= tweenSplashToMainMenu;

        Destroy(splashTransitionOverlay.gameObject);

        // Show the main menu
        MainMenu mainMenu = MenuManager.instance.instantiateMainMenu();
        mainMenu.init();

        // Add main menu to the stack
        menus.Push(mainMenu);

        StartCoroutine(mainMenu.tweenFromSplash());
    }

    public void loginPlayerFirstRun()
    {
        StartCoroutine(loginPlayerFirstRunCoroutine());
    }

    /// <summary>
    /// When initialising, nothing here yields, so the whole body runs inside StartCoroutine.
    /// Otherwise the overlay fades in first to hide the current menu. The login menu is pushed on
    /// top of the existing stack rather than replacing it.
    /// </summary>
    private IEnumerator loginPlayerFirstRunCoroutine()
    {
        if (!initialising)
        {
            // Transition out from broken screen
            transitionOverlay.fadeIn();
            while (transitionOverlay.fadingIn)
            {
                yield return null;
            }
        }

        // Set login flow
        loginFlow = LoginFlow.FirstRun;

        // Show register menu
        LoginMenu loginMenu = MenuManager.instance.instantiateLoginMenu();
        // The three init arguments differ by flow: first run passes true, false, false.
        loginMenu.init(true, false, false);

        // Add register menu to the stack
        menus.Push(loginMenu);

        transitionOverlay.fadeOut();
    }

    public void loginPlayer()
    {
        StartCoroutine(loginPlayerCoroutine());
    }

    /// <summary>
    /// tweenOut runs as a separate coroutine while this one polls tweening every 0.1 seconds, so
    /// the next menu appears up to 0.1 seconds after the tween ends. Peek needs a non-empty stack,
    /// because Stack.Peek throws InvalidOperationException when empty.
    /// </summary>
    private IEnumerator loginPlayerCoroutine()
    {
        // Tween old menu out..
        Menu currentMenu = menus.Peek();
        StartCoroutine(currentMenu.tweenOut());
        while (currentMenu.tweening)
        {
            yield return new WaitForSeconds(0.1f);
        }

        // And deactivate
        currentMenu.setActive(false);

        // Set login flow
        loginFlow = LoginFlow.Login;

        // Show register menu
        LoginMenu loginMenu = MenuManager.instance.instantiateLoginMenu();
        loginMenu.init(false, true, true);

        // Add register menu to the stack
        menus.Push(loginMenu);

        // Tween it in
        StartCoroutine(loginMenu.tweenIn());
    }

    public void logoutPlayer()
    {
        StartCoroutine(logoutPlayerCoroutine(false));
    }

    public void logoutPlayerNoBackButton()
    {
        StartCoroutine(logoutPlayerCoroutine(true));
    }

    /// <summary>
    /// disableBack goes straight into the login menu's first init argument. logoutPlayer passes
    /// false and logoutPlayerNoBackButton passes true.
    /// </summary>
    private IEnumerator logoutPlayerCoroutine(bool disableBack)
    {
        // Tween old menu out..
        Menu currentMenu = menus.Peek();
        StartCoroutine(currentMenu.tweenOut());
        while (currentMenu.tweening)
        {
            yield return new WaitForSeconds(0.1f);
        }

        // And deactivate
        currentMenu.setActive(false);

        // Set login flow
        loginFlow = LoginFlow.Logout;

        // Show register menu
        LoginMenu loginMenu = MenuManager.instance.instantiateLoginMenu();
        loginMenu.init(disableBack, false, false);

        // Add register menu to the stack
        menus.Push(loginMenu);

        // Tween it in
        StartCoroutine(loginMenu.tweenIn());
    }

    public void loginPlayerToFindFriends()
    {
        StartCoroutine(loginPlayerToFindFriendsCoroutine());
    }

    /// <summary>
    /// Matches loginPlayerCoroutine except for the FindFriends flow, which loginDone handles the
    /// same way as Login.
    /// </summary>
    private IEnumerator loginPlayerToFindFriendsCoroutine()
    {
        // Tween old menu out..
        Menu currentMenu = menus.Peek();
        StartCoroutine(currentMenu.tweenOut());
        while (currentMenu.tweening)
        {
            yield return new WaitForSeconds(0.1f);
        }

        // And deactivate
        currentMenu.setActive(false);

        // Set login flow
        loginFlow = LoginFlow.FindFriends;

        // Show register menu
        LoginMenu loginMenu = MenuManager.instance.instantiateLoginMenu();
        loginMenu.init(false, true, true);

        // Add register menu to the stack
        menus.Push(loginMenu);

        // Tween it in
        StartCoroutine(loginMenu.tweenIn());
    }
    
    /// <summary>
    /// Pops and destroys the whole run of login-related menus from the top, in any order, stopping
    /// at the first other menu or when the stack empties. For example, a stack of MainMenu,
    /// LoginMenu, SignInMenu ends with MainMenu on top.
    /// </summary>
    public void loginDone()
    {
        Menu menu = menus.Peek();
        while (menu is LoginMenu || menu is SignInMenu || menu is CreateAccountMenu || menu is EmailSentMenu || menu is ResetPasswordMenu)
        {
            menus.Pop();
            Destroy(menu.gameObject);
            if (menus.Count == 0)
            {
                menu = null;
                break;
            }
            menu = menus.Peek();
        }

        // FirstRun rebuilds the stack around a new main menu. The other flows reactivate and tween
        // in the menu left beneath the login screens, so they need one to remain, because menu is
        // null when the stack emptied.
        switch (loginFlow)
        {
            case LoginFlow.FirstRun:
                // Send any missed requests
                if (JsonRequest.isOnline)
                {
                    // Pending posts queued by RetryingPostManager are sent only when online at the
                    // moment login completes.
                    RetryingPostManager.sendPendingPosts();
                }

                // Show main menu
                showMainMenu();
                break;

            case LoginFlow.Login:
            case LoginFlow.Logout:
                // Show previous menu
                menu.setActive(true);
                StartCoroutine(menu.tweenIn());
                break;
            case LoginFlow.FindFriends:
                // Show previous menu
                menu.setActive(true);
                StartCoroutine(menu.tweenIn());
                break;
        }
    }

    public void showMainMenu()
    {
        StartCoroutine(showMainMenuCoroutine());
    }
    
    /// <summary>
    /// Clears the whole history, not just the menus above an existing main menu, so afterwards the
    /// stack holds only the new MainMenu. Outside init, the overlay fades in first so the teardown
    /// is hidden, then fades out.
    /// </summary>
    private IEnumerator showMainMenuCoroutine()
    {
        if (!initialising)
        {
            // If called through menu progression, transition out..
            transitionOverlay.fadeIn();
            while (transitionOverlay.fadingIn)
            {
                yield return null;
            }
        }

        // Delete all 'old' menus
        while (menus.Count > 0)
        {
            Menu currentMenu = menus.Pop();
            Destroy(currentMenu.gameObject);
        }

        // Show the main menu
        MainMenu mainMenu = MenuManager.instance.instantiateMainMenu();
        mainMenu.init();

        // Add main menu to the stack
        menus.Push(mainMenu);

        transitionOverlay.fadeOut();
    }

    public void showFriendsMenu(string platform)
    {
        StartCoroutine(showFriendsMenuCoroutine(platform));
    }

    private IEnumerator showFriendsMenuCoroutine(string platform)
    {
        // Tween old menu out..
        Menu currentMenu = menus.Peek();
        // Needs a menu on the stack, as with every coroutine here that calls Peek without a Count
        // check.
        StartCoroutine(currentMenu.tweenOut());
        while (currentMenu.tweening)
        {
            yield return new WaitForSeconds(0.1f);
        }

        // And deactivate
        currentMenu.setActive(false);

        // Show the friends menu
        FriendsMenu friendsMenu = MenuManager.instance.instantiateFriendsMenu();
        friendsMenu.init();
        // autoLogin gets the caller's platform string right after init.
        friendsMenu.autoLogin(platform);

        // Add friends menu to the stack
        menus.Push(friendsMenu);

        StartCoroutine(friendsMenu.tweenIn());
    }

    /// <summary>
    /// Unlike the plain pattern, this accepts an empty stack. It ends a mode entry, so it clears
    /// modeChangeInProgress. gameMode is the worldDom, allStar or fanChallenge string passed by the
    /// entry methods.
    /// </summary>
    private IEnumerator showUpdateRequiredMenuCoroutine(string gameMode)
    {
        // Tween old menu out..
        if (menus.Count > 0)
        {
            Menu currentMenu = menus.Peek();
            StartCoroutine(currentMenu.tweenOut());
            while (currentMenu.tweening)
            {
                yield return new WaitForSeconds(0.1f);
            }

            // And deactivate
            currentMenu.setActive(false);
        }

        // Show the update required menu
        UpdateRequiredMenu updateRequiredMenu = MenuManager.instance.instantiateUpdateRequiredMenu();
        updateRequiredMenu.init(gameMode);

        // Add update required menu to the stack
        menus.Push(updateRequiredMenu);

        // Change mode done
        modeChangeInProgress = false;
    }

    public void showAvatarSelection(bool isFanChallenge = false)
    {
        StartCoroutine(showAvatarSelectionCoroutine(isFanChallenge));
    }

    /// <summary>
    /// With an empty stack it waits one frame and then builds the menu. The avatar menu is revealed
    /// by fading the overlay out, not by tweening.
    /// </summary>
    private IEnumerator showAvatarSelectionCoroutine(bool isFanChallenge)
    {
        // Tween old menu out..
        if (menus.Count > 0)
        {
            Menu currentMenu = menus.Peek();
            StartCoroutine(currentMenu.tweenOut());
            while (currentMenu.tweening)
            {
                yield return new WaitForSeconds(0.1f);
            }

            // And deactivate
            currentMenu.setActive(false);
        }
        else
        {
            yield return null;
        }

        // Transition in and show menu
        SelectAvatarMenu avatarMenu = MenuManager.instance.instantiateSelectAvatarMenu();
        avatarMenu.init(isFanChallenge);

        menus.Push(avatarMenu);
        // Re-finds the overlay if the reference was lost. The result is ignored, so the next
        // line's fadeOut still needs an overlay to exist.
        ConnectToTransitionOverlay();
        transitionOverlay.fadeOut();
        modeChangeInProgress = false;
    }

    /// <summary>
    /// Takes the same flag that opened the selection. After popping the avatar and fan-team
    /// selection menus, an empty stack or a main menu leads to the mode's first real menu. A
    /// fixture or time attack pre-match menu is reactivated and refreshes its avatar, and any other
    /// menu is reactivated and tweened in.
    /// </summary>
    public void avatarSelectionDone(bool isFanChallenge)
    {
        Menu menu = menus.Peek();
        while (menu is SelectAvatarMenu || menu is FanChallengeSelectFanTeamMenu)
        {
            menus.Pop();
            Destroy(menu.gameObject);
            if (menus.Count == 0)
            {
                menu = null;
                break;
            }
            menu = menus.Count > 0 ? menus.Peek() : null;
        }

        if (menu is MainMenu || menu == null)
        {
            if (isFanChallenge)
            {
                StartCoroutine(showFanChallengeFixtureMenuCoroutine());
            }
            else
            {
                StartCoroutine(showTimeAttackPreMatchMenuCoroutine());
            }
        }
        else if (menu is FanChallengeFixtureMenu)
        {
            // The revealed menu is switched on through GameObject.SetActive rather than
            // Menu.setActive.
            menu.gameObject.SetActive(true);
            FanChallengeFixtureMenu fixtureMenu = menu as FanChallengeFixtureMenu;
            fixtureMenu.refreshPlayerAvatar();
            StartCoroutine(fixtureMenu.tweenInFromMain());
        }
        else if (menu is TimeAttackPreMatchMenu)
        {
            menu.gameObject.SetActive(true);
            TimeAttackPreMatchMenu preMatchMenu = menu as TimeAttackPreMatchMenu;
            preMatchMenu.refreshPlayerAvatar();
            StartCoroutine(preMatchMenu.tweenIn());
        }
        else
        {
            menu.gameObject.SetActive(true);
            // Tween it in
            StartCoroutine(menu.tweenIn());
        }
    }

    public void showSelectCountryMenu()
    {
        StartCoroutine(showSelectCountryMenuCoroutine());
    }

    private IEnumerator showSelectCountryMenuCoroutine()
    {
        // Tween old menu out..
        if (menus.Count > 0)
        {
            Menu currentMenu = menus.Peek();
            StartCoroutine(currentMenu.tweenOut());
            while (currentMenu.tweening)
            {
                yield return new WaitForSeconds(0.1f);
            }

            // And deactivate
            currentMenu.setActive(false);
        }

        // Transition in and show menu
        SelectTeamMenu selectTeamMenu = MenuManager.instance.instantiateSelectTeamMenu();
        selectTeamMenu.init();

        menus.Push(selectTeamMenu);
        StartCoroutine(selectTeamMenu.tweenIn());
        modeChangeInProgress = false;
    }

    /// <summary>
    /// The gates run in order. A configured minimum version above the app's shows the update menu,
    /// and a null or empty country shows country selection. Only after both does World Dom open,
    /// and each branch's coroutine clears modeChangeInProgress once its menu is pushed.
    /// </summary>
    public void enterWorldDomMode()
    {
        if (modeChangeInProgress)
        {
            return;
        }
        modeChangeInProgress = true;

        // Both versions go through StickUtil.versionAsInt and are compared as plain ints.
        int worldDomMinimumVersion = StickUtil.versionAsInt(ConfigStore.retrieveConfig<string>(ConfigIds.worldDomMinimumVersion));
        int appVersion = StickUtil.versionAsInt(AppConfig.version);
        string countryId = SettingsStore.retrieveSetting<string>(SettingsIds.country);
        if (worldDomMinimumVersion > appVersion)
        {
            StartCoroutine(showUpdateRequiredMenuCoroutine("worldDom"));
        }
        else if (countryId == null || countryId == string.Empty)
        {
            StartCoroutine(showSelectCountryMenuCoroutine());
        }
        else
        {
            StartCoroutine(showWorldDomMenuCoroutine(false));
        }
    }

    /// <summary>
    /// A MainMenu on top tweens out and stays on the stack. Other menus above the main menu are
    /// destroyed without a tween, and the main menu is then deactivated. With an empty stack the
    /// coroutine waits one frame before building the menu.
    /// </summary>
    private IEnumerator showWorldDomMenuCoroutine(bool isFromMatch)
    {
        if (menus.Count > 0)
        {
            Menu currentMenu = menus.Peek();

            // Back from match or worldDom - fade out main menus
            if (currentMenu is MainMenu)
            {
                StartCoroutine(currentMenu.tweenOut());
                while (currentMenu.tweening)
                {
                    yield return new WaitForSeconds(0.1f);
                }

                // And deactivate
                currentMenu.setActive(false);
            }
            else
            {
                while (!(currentMenu is MainMenu))
                {
                    menus.Pop();
                    Destroy(currentMenu.gameObject);
                    if (menus.Count == 0)
                    {
                        currentMenu = null;
                        break;
                    }
                    currentMenu = menus.Peek();
                }

                if (currentMenu != null)
                {
                    currentMenu.setActive(false);
                }
            }
        }
        else
        {
            yield return null;
        }

        // Transition in and show menu
        WorldDomMenu worldDomMenu = MenuManager.instance.instantiateWorldDomMenu();
        worldDomMenu.init();

        menus.Push(worldDomMenu);
        if (isFromMatch)
        {
            // Resumes at one less than the match config's worldDomIndex, so a worldDomIndex of 3
            // gives item 2. This needs currentMatch and its matchConfig set, as they are on the
            // init path.
            worldDomMenu.startFromItem(MatchManager.instance.currentMatch.matchConfig.worldDomIndex - 1);
        }
        else
        {
            StartCoroutine(worldDomMenu.tweenIn());
        }

        modeChangeInProgress = false;
    }

    public void showWorldDomPreMatchMenu()
    {
        StartCoroutine(showWorldDomPreMatchMenuCoroutine());
    }

    /// <summary>
    /// Plain pattern on a non-empty stack; it leaves modeChangeInProgress untouched.
    /// </summary>
    private IEnumerator showWorldDomPreMatchMenuCoroutine()
    {
        // Tween old menu out..
        Menu currentMenu = menus.Peek();
        StartCoroutine(currentMenu.tweenOut());
        while (currentMenu.tweening)
        {
            yield return new WaitForSeconds(0.1f);
        }

        // And deactivate
        currentMenu.setActive(false);

        // Transition in and show menu
        WorldDomPreMatchMenu worldDomPreMatchMenu = MenuManager.instance.instantiateWorldDomPreMatchMenu();
        worldDomPreMatchMenu.init();

        menus.Push(worldDomPreMatchMenu);
        StartCoroutine(worldDomPreMatchMenu.tweenIn());
    }

    /// <summary>
    /// Time attack gates: version first, then the avatar. Only a null avatar setting sends the
    /// player to avatar selection, and an empty string counts as set.
    /// </summary>
    public void enterTimeAttackMode()
    {
        if (modeChangeInProgress)
        {
            return;
        }
        modeChangeInProgress = true;

        int timeAttackMinimumVersion = StickUtil.versionAsInt(ConfigStore.retrieveConfig<string>(ConfigIds.timeAttackMinimumVersion));
        int appVersion = StickUtil.versionAsInt(AppConfig.version);
        string selectedImageUrl = SettingsStore.retrieveSetting<string>(SettingsIds.avatarImageSelected);
        if (timeAttackMinimumVersion > appVersion)
        {
            StartCoroutine(showUpdateRequiredMenuCoroutine("allStar"));
        }
        else if (selectedImageUrl == null)
        {
            // User hasn't been forced to set a profile picture yet
            StartCoroutine(showAvatarSelectionCoroutine(false));
        }
        else
        {
            StartCoroutine(showTimeAttackPreMatchMenuCoroutine());
        }
    }

    /// <summary>
    /// Accepts an empty stack, as on the init path after an allStar match, and clears
    /// modeChangeInProgress once the menu is pushed.
    /// </summary>
    private IEnumerator showTimeAttackPreMatchMenuCoroutine()
    {
        // Tween old menu out..
        if (menus.Count > 0)
        {
            Menu currentMenu = menus.Peek();
            StartCoroutine(currentMenu.tweenOut());
            while (currentMenu.tweening)
            {
                yield return new WaitForSeconds(0.1f);
            }

            // And deactivate
            currentMenu.setActive(false);
        }

        // Transition in and show menu
        TimeAttackPreMatchMenu timeAttackMenu = MenuManager.instance.instantiateAllStarPreMatchMenu();
        timeAttackMenu.init();

        menus.Push(timeAttackMenu);
        StartCoroutine(timeAttackMenu.tweenIn());
        modeChangeInProgress = false;
    }

    public void showTimeAttackScoresMenu(TimeAttackScoresMenu.TimeAttackTable scoresTable)
    {
        StartCoroutine(showTimeAttackScoresMenuCoroutine(scoresTable));
    }

    /// <summary>
    /// The caller's table is loaded right after init. modeChangeInProgress is not changed here.
    /// </summary>
    private IEnumerator showTimeAttackScoresMenuCoroutine(TimeAttackScoresMenu.TimeAttackTable scoresTable)
    {
        // Tween old menu out..
        if (menus.Count > 0)
        {
            Menu currentMenu = menus.Peek();
            StartCoroutine(currentMenu.tweenOut());
            while (currentMenu.tweening)
            {
                yield return new WaitForSeconds(0.1f);
            }

            // And deactivate
            currentMenu.setActive(false);
        }

        // Transition in and show menu
        TimeAttackScoresMenu scoresMenu = MenuManager.instance.instantiateTimeAttackMenu();
        scoresMenu.init();
        scoresMenu.loadDefaultTable(scoresTable);
        menus.Push(scoresMenu);
    }

    /// <summary>
    /// Fan challenge gates in order: minimum version, then a stored fan team that exists and
    /// reports isInitialised, then the avatar. A player with neither a team nor an avatar therefore
    /// picks a team first.
    /// </summary>
    public void enterFanChallengeMode()
    {
        if (modeChangeInProgress)
        {
            return;
        }
        modeChangeInProgress = true;

        int fanChallengeMinimumVersion = StickUtil.versionAsInt(ConfigStore.retrieveConfig<string>(ConfigIds.fanChallengeMinimumVersion));
        // A converted minimum of 0 falls back to the version string 2.0.0 before the comparison.
        if (fanChallengeMinimumVersion == 0)
        {
            fanChallengeMinimumVersion = StickUtil.versionAsInt("2.0.0");
        }
        int appVersion = StickUtil.versionAsInt(AppConfig.version);
        string selectedImageUrl = SettingsStore.retrieveSetting<string>(SettingsIds.avatarImageSelected);
        FanTeam team = SettingsStore.retrieveFanTeam();
        if (fanChallengeMinimumVersion > appVersion)
        {
            StartCoroutine(showUpdateRequiredMenuCoroutine("fanChallenge"));
        }
        // User hasn't selected a team yet
        else if (team == null || !team.isInitialised())
        {
            // User hasn't been forced to select a team yet
            StartCoroutine(showFanChallengeSelectFanTeamMenuCoroutine());
        }
        else if (selectedImageUrl == null)
        {
            // User hasn't been forced to set a profile picture yet
            StartCoroutine(showAvatarSelectionCoroutine(true));
        }
        else
        {
            StartCoroutine(showFanChallengeFixtureMenuCoroutine());
        }
    }

    public void showFanChallengeSelectFanTeamMenu()
    {
        StartCoroutine(showFanChallengeSelectFanTeamMenuCoroutine());
    }

    /// <summary>
    /// Accepts an empty stack and clears modeChangeInProgress, ending the fan challenge entry.
    /// </summary>
    private IEnumerator showFanChallengeSelectFanTeamMenuCoroutine()
    {
        // Tween old menu out..
        if (menus.Count > 0)
        {
            Menu currentMenu = menus.Peek();
            StartCoroutine(currentMenu.tweenOut());
            while (currentMenu.tweening)
            {
                yield return new WaitForSeconds(0.1f);
            }

            // And deactivate
            currentMenu.setActive(false);
        }

        // Transition in and show menu
        FanChallengeSelectFanTeamMenu fanTeamMenu = MenuManager.instance.instantiateSelectFanTeamMenu();
        fanTeamMenu.init();

        menus.Push(fanTeamMenu);
        StartCoroutine(fanTeamMenu.tweenIn());
        modeChangeInProgress = false;
    }

    public void showFanChallengeFixtureMenu()
    {
        StartCoroutine(showFanChallengeFixtureMenuCoroutine());
    }

    private IEnumerator showFanChallengeFixtureMenuCoroutine()
    {
        // Tween old menu out..
        if (menus.Count > 0)
        {
            Menu currentMenu = menus.Peek();
            StartCoroutine(currentMenu.tweenOut());
            while (currentMenu.tweening)
            {
                yield return new WaitForSeconds(0.1f);
            }

            // And deactivate
            currentMenu.setActive(false);

            // A fan rank menu being left is removed instead of kept, so backing out of the fixture
            // menu skips it. Any other previous menu stays deactivated beneath.
            if (currentMenu is FanChallengeFanRankMenu)
            {
                menus.Pop();
                Destroy(currentMenu.gameObject);
            }
        }

        // Transition in and show menu
        FanChallengeFixtureMenu fanFixtureMenu = MenuManager.instance.instantiateSelectFanFixtureMenu();
        fanFixtureMenu.init();
        menus.Push(fanFixtureMenu);
        StartCoroutine(fanFixtureMenu.tweenInFromMain());
        modeChangeInProgress = false;
    }

    /// <summary>
    /// A public IEnumerator: callers must pass it to StartCoroutine themselves, because calling it
    /// directly runs nothing. The same holds for the other public IEnumerator methods below.
    /// </summary>
    public IEnumerator showFanChallengePreMatchMenu()
    {
        // Tween old menu out..
        if (menus.Count > 0)
        {
            Menu currentMenu = menus.Peek();
            StartCoroutine(currentMenu.tweenOut());
            while (currentMenu.tweening)
            {
                yield return new WaitForSeconds(0.1f);
            }

            // And deactivate
            currentMenu.setActive(false);
        }

        // Transition in and show menu
        FanChallengePreMatchMenu fanChallengePreMatchMenu = MenuManager.instance.instantiateFanChallengePreMatchMenu();
        fanChallengePreMatchMenu.init();

        menus.Push(fanChallengePreMatchMenu);
        StartCoroutine(fanChallengePreMatchMenu.tweenIn());
    }

    public IEnumerator showFanChallengeLeagueTablesMenu()
    {
        // Tween old menu out..
        if (menus.Count > 0)
        {
            Menu currentMenu = menus.Peek();
            StartCoroutine(currentMenu.tweenOut());
            while (currentMenu.tweening)
            {
                yield return new WaitForSeconds(0.1f);
            }

            // And deactivate
            currentMenu.setActive(false);
        }

        // Transition in and show menu
        FanChallengeLeagueTablesMenu fanChallengeLeagueTablesMenu = MenuManager.instance.instantiateFanChallengeLeagueTablesMenu();
        fanChallengeLeagueTablesMenu.init();
        
        menus.Push(fanChallengeLeagueTablesMenu);
        StartCoroutine(fanChallengeLeagueTablesMenu.tweenIn());
    }

    public void showParameterMenu()
    {
        StartCoroutine(showParameterMenuCoroutine());
    }

    /// <summary>
    /// Covers the switch with the overlay instead of tweens. The old menu is deactivated without
    /// tweenOut while the screen is hidden, and the stack must be non-empty.
    /// </summary>
    private IEnumerator showParameterMenuCoroutine()
    {
        transitionOverlay.fadeIn();
        while (transitionOverlay.fadingIn)
        {
            yield return null;
        }

        // Deactivate old menu
        Menu currentMenu = menus.Peek();
        currentMenu.setActive(false);

        // Show the parameter menu
        ParameterMenu parameterMenu = MenuManager.instance.instantiateParameterMenu();
        parameterMenu.init();

        // Add parameter menu to the stack
        menus.Push(parameterMenu);

        transitionOverlay.fadeOut();
    }

    /// <summary>
    /// Makes a post-match overlay built elsewhere the new top, without deactivating the menu
    /// beneath or tweening anything.
    /// </summary>
    public void pushPostMatchMenu(AllStarPostMatchOverlay postMatchMenu)
    {
        menus.Push(postMatchMenu);
    }

    /// <summary>
    /// This and showFanChallengeGameMenu both build a WorldDomRankingMenu through the same
    /// MenuManager call.
    /// </summary>
    public IEnumerator showFanChallengeMenu()
    {
        // Tween old menu out..
        Menu currentMenu = menus.Peek();
        StartCoroutine(currentMenu.tweenOut());
        while (currentMenu.tweening)
        {
            yield return new WaitForSeconds(0.1f);
        }

        // And deactivate
        currentMenu.setActive(false);

        // Show the ranking menu
        WorldDomRankingMenu fanChallengeMenu = MenuManager.instance.instantiateWorldDomRankingMenu();
        fanChallengeMenu.init();

        menus.Push(fanChallengeMenu);
        StartCoroutine(fanChallengeMenu.tweenIn());
    }

    public IEnumerator showFanChallengeGameMenu()
    {
        // Tween old menu out..
        Menu currentMenu = menus.Peek();
        StartCoroutine(currentMenu.tweenOut());
        while (currentMenu.tweening)
        {
            yield return new WaitForSeconds(0.1f);
        }

        // And deactivate
        currentMenu.setActive(false);

        // Show the ranking menu
        WorldDomRankingMenu fanChallengeMenu = MenuManager.instance.instantiateWorldDomRankingMenu();
        fanChallengeMenu.init();

        menus.Push(fanChallengeMenu);
        StartCoroutine(fanChallengeMenu.tweenIn());
    }

    /// <summary>
    /// Also started from init after a fan challenge match, where the stack may be empty; the
    /// tween-out step is skipped in that case.
    /// </summary>
    public IEnumerator showFanChallengeFanRankMenu()
    {
        // Tween old menu out..
        if (menus.Count > 0)
        {
            Menu currentMenu = menus.Peek();
            StartCoroutine(currentMenu.tweenOut());
            while (currentMenu.tweening)
            {
                yield return new WaitForSeconds(0.1f);
            }

            // And deactivate
            currentMenu.setActive(false);
        }
        // Show the fan rank menu
        FanChallengeFanRankMenu fanRankMenu = MenuManager.instance.instantiateFanChallengeFanRankMenu();
        fanRankMenu.init();

        menus.Push(fanRankMenu);
        StartCoroutine(fanRankMenu.tweenIn());
    }

    public IEnumerator showBootRoomMenu()
    {
        // Tween old menu out..
        Menu currentMenu = menus.Peek();
        StartCoroutine(currentMenu.tweenOut());
        while (currentMenu.tweening)
        {
            yield return new WaitForSeconds(0.1f);
        }

        // And deactivate
        currentMenu.setActive(false);

        // Show the boot room menu
        BootRoomMenu bootRoomMenu = MenuManager.instance.instantiateBootRoomMenu();
        bootRoomMenu.init();

        menus.Push(bootRoomMenu);
        StartCoroutine(bootRoomMenu.tweenIn());
    }

    public IEnumerator showMerchandiseMenu()
    {
        // Tween old menu out..
        Menu currentMenu = menus.Peek();
        StartCoroutine(currentMenu.tweenOut());
        while (currentMenu.tweening)
        {
            yield return new WaitForSeconds(0.1f);
        }

        // And deactivate
        currentMenu.setActive(false);
        
        //Show merchandise menu
        MerchandiseMenu merchandiseMenu = MenuManager.instance.instantiateMerchandiseMenu();
        merchandiseMenu.init();
        
        menus.Push(merchandiseMenu);
        StartCoroutine(merchandiseMenu.tweenIn());
    }

	public IEnumerator showGarteNoMenu()
    {
        // Tween old menu out..
        Menu currentMenu = menus.Peek();
        StartCoroutine(currentMenu.tweenOut());
        while (currentMenu.tweening)
        {
            yield return new WaitForSeconds(0.1f);
        }

        // And deactivate
        currentMenu.setActive(false);
        
        //Show GarteNo menu
        GarteNoMenu garteNoMenu = MenuManager.instance.instantiateGarteNoMenu();
        garteNoMenu.init();
        
        menus.Push(garteNoMenu);
        StartCoroutine(garteNoMenu.tweenIn());
    }

    /// <summary>
    /// addAccount is passed to the sign-in menu's init.
    /// </summary>
    public IEnumerator showSignInMenu(bool addAccount)
    {
        // Tween old menu out..
        Menu currentMenu = menus.Peek();
        StartCoroutine(currentMenu.tweenOut());
        while (currentMenu.tweening)
        {
            yield return new WaitForSeconds(0.1f);
        }

        // And deactivate
        currentMenu.setActive(false);

        // Transition in and show menu
        SignInMenu signInMenu = MenuManager.instance.instantiateSignInMenu();
        signInMenu.init(addAccount);

        menus.Push(signInMenu);
        StartCoroutine(signInMenu.tweenIn());
    }

    public IEnumerator showCreateAccountMenu(bool addAccount)
    {
        // Tween old menu out..
        Menu currentMenu = menus.Peek();
        StartCoroutine(currentMenu.tweenOut());
        while (currentMenu.tweening)
        {
            yield return new WaitForSeconds(0.1f);
        }

        // And deactivate
        currentMenu.setActive(false);

        // Transition in and show menu
        CreateAccountMenu createAccountMenu = MenuManager.instance.instantiateCreateAccountMenu();
        createAccountMenu.init(addAccount);

        menus.Push(createAccountMenu);
        StartCoroutine(createAccountMenu.tweenIn());
    }

    public IEnumerator showForgotPasswordMenu()
    {
        // Tween old menu out..
        Menu currentMenu = menus.Peek();
        StartCoroutine(currentMenu.tweenOut());
        while (currentMenu.tweening)
        {
            yield return new WaitForSeconds(0.1f);
        }

        // And deactivate
        currentMenu.setActive(false);

        // Transition in and show menu
        ResetPasswordMenu resetPasswordMenu = MenuManager.instance.instantiateResetPasswordMenu();
        resetPasswordMenu.init();

        menus.Push(resetPasswordMenu);
        StartCoroutine(resetPasswordMenu.tweenIn());
    }

    /// <summary>
    /// Swaps the top menu for the email sent menu with no tween or fade, destroying the replaced
    /// menu at once. It needs a non-empty stack. loginDone later pops EmailSentMenu along with the
    /// other login menus.
    /// </summary>
    public void showEmailSentMenu()
    {
        // Remove current menu
        Menu currentMenu = menus.Pop();
        Destroy(currentMenu.gameObject);

        // Show email sent menu
        EmailSentMenu emailSentMenu = MenuManager.instance.instantiateEmailSentMenu();
        emailSentMenu.init();

        // Add email sent menu to the stack
        menus.Push(emailSentMenu);
    }

    /// <summary>
    /// Needs at least two menus, since Peek runs on the stack after the pop. The menu beneath is
    /// reactivated and starts tweening in before the popped menu is destroyed, and the popped menu
    /// gets no tween out.
    /// </summary>
    public void backWithoutFade()
    {
        Menu currentMenu = menus.Pop();

        Menu nextMenu = menus.Peek();
        nextMenu.setActive(true);
        StartCoroutine(nextMenu.tweenIn());

        Destroy(currentMenu.gameObject);
    }

    /// <summary>
    /// Stops at the first menu carrying a MainMenu component, and empties the whole stack if there
    /// is none. Each removed menu is deactivated before it is destroyed.
    /// </summary>
    private void deleteMenuHistoryUpToMainMenu()
    {
        while (menus.Count > 0)
        {
            Menu currentMenu = menus.Peek();
            if (currentMenu.GetComponent<MainMenu>() == null)
            {
                currentMenu.setActive(false);
                menus.Pop();
                Destroy(currentMenu.gameObject);
            }
            else
            {
                break;
            }
        }
    }

    /// <summary>
    /// Touch input is off for the whole sequence. The popped top must carry a WorldDomMenu
    /// component, since the tween is started through GetComponent. If no main menu survives the
    /// cleanup, a new one is created, pushed and tweened in.
    /// </summary>
    public IEnumerator tweenBackFromWorldDom()
    {
        MenuTouchTracker.instance.setEnabled(false);

        // Remove the WorldDomMenu, then all menus back up to the MainMenu
        Menu currentMenu = menus.Pop();
        StartCoroutine(currentMenu.GetComponent<WorldDomMenu>().tweenOut());
        while (currentMenu.tweening)
        {
            yield return new WaitForSeconds(0.1f);
        }
        Destroy(currentMenu.gameObject);

        deleteMenuHistoryUpToMainMenu();

        if (menus.Count > 0)
        {
            currentMenu = menus.Peek();
            currentMenu.setActive(true);
            StartCoroutine(currentMenu.GetComponent<MainMenu>().tweenIn());
        }
        else
        {
            // Show the main menu
            MainMenu mainMenu = MenuManager.instance.instantiateMainMenu();
            mainMenu.init();

            // Add main menu to the stack
            menus.Push(mainMenu);
            StartCoroutine(mainMenu.tweenIn());
        }

        MenuTouchTracker.instance.setEnabled(true);
    }

    /// <summary>
    /// Same shape as tweenBackFromWorldDom, but the top must be a FanChallengeFixtureMenu, and the
    /// surviving menu is tweened in through the base Menu type.
    /// </summary>
    public IEnumerator tweenBackFromFanChallenge()
    {
        MenuTouchTracker.instance.setEnabled(false);

        Menu currentMenu = menus.Pop();
        StartCoroutine(currentMenu.GetComponent<FanChallengeFixtureMenu>().tweenOutToMain());
        while (currentMenu.tweening)
        {
            yield return new WaitForSeconds(0.1f);
        }
        Destroy(currentMenu.gameObject);

        deleteMenuHistoryUpToMainMenu();

        if (menus.Count > 0)
        {
            currentMenu = menus.Peek();
            currentMenu.setActive(true);
            StartCoroutine(currentMenu.tweenIn());
        }
        else
        {
            // Show the main menu
            MainMenu mainMenu = MenuManager.instance.instantiateMainMenu();
            mainMenu.init();

            // Add main menu to the stack
            menus.Push(mainMenu);
            StartCoroutine(mainMenu.tweenIn());
        }
        
        MenuTouchTracker.instance.setEnabled(true);
    }

    /// <summary>
    /// Same shape again, with a TimeAttackPreMatchMenu required on top. Touch input is re-enabled
    /// only at the end.
    /// </summary>
    public IEnumerator tweenBackFromTimeAttackMenu()
    {
        MenuTouchTracker.instance.setEnabled(false);
        
        Menu currentMenu = menus.Pop();
        StartCoroutine(currentMenu.GetComponent<TimeAttackPreMatchMenu>().tweenOut());
        while (currentMenu.tweening)
        {
            yield return new WaitForSeconds(0.1f);
        }
        Destroy(currentMenu.gameObject);

        deleteMenuHistoryUpToMainMenu();
        
        MenuTouchTracker.instance.setEnabled(false);
        if (menus.Count > 0)
        {
            currentMenu = menus.Peek();
            currentMenu.setActive(true);
            StartCoroutine(currentMenu.GetComponent<MainMenu>().tweenIn());
        }
        else
        {
            // Show the main menu
            MainMenu mainMenu = MenuManager.instance.instantiateMainMenu();
            mainMenu.init();

            // Add main menu to the stack
            menus.Push(mainMenu);
            StartCoroutine(mainMenu.tweenIn());
        }
        
        MenuTouchTracker.instance.setEnabled(true);
    }

    public void tweenBack()
    {
        StartCoroutine(tweenBackCoroutine());
    }

    /// <summary>
    /// One-step back. Touch is disabled while the top tweens out, then the menu beneath is
    /// reactivated and tweened in. At least two menus must be on the stack.
    /// </summary>
    private IEnumerator tweenBackCoroutine()
    {
        MenuTouchTracker.instance.setEnabled(false);

        Menu currentMenu = menus.Pop();
        StartCoroutine(currentMenu.tweenOut());
        while (currentMenu.tweening)
        {
            yield return new WaitForSeconds(0.1f);
        }
        Destroy(currentMenu.gameObject);

        currentMenu = menus.Peek();
        currentMenu.setActive(true);
        StartCoroutine(currentMenu.tweenIn());

        MenuTouchTracker.instance.setEnabled(true);
    }

    public void back()
    {
        StartCoroutine(backCoroutine());
    }

    /// <summary>
    /// The stack changes only after the overlay has faded in, so the revealed menu is just
    /// reactivated, not tweened. It needs at least two menus on the stack.
    /// </summary>
    private IEnumerator backCoroutine()
    {
        transitionOverlay.fadeIn();
        while (transitionOverlay.fadingIn)
        {
            yield return null;
        }

        Menu menu = menus.Pop();
        Menu currentMenu = menus.Peek();
        currentMenu.setActive(true);
        Destroy(menu.gameObject);

        transitionOverlay.fadeOut();
    }

    /// <summary>
    /// Returns false only when the overlay reference was lost and no TransitionOverlay could be
    /// found among loaded objects. Both outcomes are logged as errors.
    /// </summary>
    private bool ConnectToTransitionOverlay()
    {
        bool success = true;

        // Because of a weird bug we sometimes throw away the reference to the overlay when changing scenes even though the overlay isn't in the scene
        // We're carrying over a reference to the overlay by using DontDestroyOnLoad on the Caching singleton in the main menu scene, however this
        // doesn't always register corrctly with Unity. In this instance, try and find the overlay again!

        if (transitionOverlay == null)
        {
            transitionOverlay = FindObjectOfType(typeof(TransitionOverlay)) as TransitionOverlay;
            if (transitionOverlay == null)
            {
                Debug.LogError("Lost transition overlay and couldn't find it again");
                return false;
            }
            else
            {
                Debug.LogError("Reconnected to transition overlay");
            }
        }

        return success;
    }

    /// <summary>
    /// Starts the overlay from fully transparent and fades it in. Loading of the Game scene waits
    /// for fadeComplete.
    /// </summary>
    public void showGame()
    {
        ConnectToTransitionOverlay();
        transitionOverlay.setAlpha(0f);
        transitionOverlay.gameObject.SetActive(true);
        transitionOverlay.fadeIn();
        transitionOverlay.fadeComplete += showGameReady;
    }

    private void showGameReady()
    {
        // Unsubscribes first so the scene load runs once per showGame. The banner is removed
        // before the scene changes.
        transitionOverlay.fadeComplete -= showGameReady;
        hideBanner();
        Application.LoadLevel("Game");
    }

    /// <summary>
    /// Precedence: an explicit team's primary colour, then the stored fcPrimaryColour setting, then
    /// the default sprite. Colours are hex strings converted by StickUtil.hexToColor.
    /// </summary>
    public void SetMenuBackgroundForTeam(FanTeam team = null)
    {
        if (team != null)
        {
            SetMenuBackgroundColour(StickUtil.hexToColor(team.primaryColour));
        }
        else
        {
            string primaryColour = SettingsStore.retrieveSetting<string>(SettingsIds.fcPrimaryColour);
            if (primaryColour != null)
            {
                SetMenuBackgroundColour(StickUtil.hexToColor(primaryColour));
            }
            else
            {
                ResetMenuBackground();
            }
        }
    }

    private void SetMenuBackgroundColour(Color c)
    {
        // Needs an object tagged MenuBg with a SpriteRenderer, because FindWithTag returns null
        // when none exists. The same sprite and colour go to TransitionOverlay.SetBackground,
        // keeping the overlay in step with the menu background.
        SpriteRenderer backgroundRenderer = GameObject.FindWithTag("MenuBg").GetComponent<SpriteRenderer>();
        backgroundRenderer.sprite = squareSprite;
        backgroundRenderer.color = c;
        TransitionOverlay.SetBackground(squareSprite, c);
    }

    public void ResetMenuBackground()
    {
        // Restores the default sprite at white, on both the tagged background and the transition
        // overlay.
        SpriteRenderer backgroundRenderer = GameObject.FindWithTag("MenuBg").GetComponent<SpriteRenderer>();
        backgroundRenderer.sprite = bgSprite;
        backgroundRenderer.color = Color.white;
        TransitionOverlay.SetBackground(bgSprite);
    }
    
    // Background
    private GameObject background;

    /// <summary>
    /// forTeam calls SetMenuBackgroundForTeam with no team, so the stored colour or the default is
    /// used. Alpha is set to 0 before fadeIn so the fade always starts from transparent.
    /// </summary>
    public void fadeInBackground(bool withOverlay, bool forTeam)
    {
        RequireMenuBackground();
        if (forTeam)
        {
            SetMenuBackgroundForTeam();
        }
        background.GetComponent<MenuBackground>().setAlpha(0);
        background.GetComponent<MenuBackground>().showOverlay(withOverlay);
        background.GetComponent<MenuBackground>().fadeIn();
    }

    public void fadeOutBackground()
    {
        RequireMenuBackground();
        // RequireMenuBackground has just created a background if none existed, so the warning
        // appears only when the object lacks a MenuBackground component.
        if (background != null && background.GetComponent<MenuBackground>() != null)
        {
            background.GetComponent<MenuBackground>().fadeOut();
        }
        else
        {
            Debug.LogWarning("Attempt to fade background when there isn't one");
        }
    }

    public IEnumerator fadeInBackgroundCR(bool withOverlay, bool forTeam)
    {
        fadeInBackground(withOverlay, forTeam);
        // Polls fadingIn every 0.1 seconds, so a caller yielding on this resumes up to 0.1 seconds
        // after the fade ends.
        while (background.GetComponent<MenuBackground>().fadingIn)
        {
            yield return new WaitForSeconds(0.1f);
        }
    }

    public IEnumerator fadeOutBackgroundCR()
    {
        fadeOutBackground();
        while (background.GetComponent<MenuBackground>().fadingOut)
        {
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Tracks whether this App created a banner, so showBanner creates at most one and hideBanner
    /// removes only one it made.
    /// </summary>
    private bool hasBanner = false;

    public void showBanner()
    {
        // A banner is created only for players who have not purchased and have played at least 8
        // games. At 7 games nothing happens; at 8, a banner is created and shown at the bottom
        // centre.
        if (!hasBanner && !SettingsStore.retrieveSetting<bool>(SettingsIds.hasPurchased) && SettingsStore.retrieveSetting<int>(SettingsIds.numberOfGames) >= 8)
        {
            MoPub.createBanner(AdUnitIds._menuBannerAdUnitId, MoPubAdPosition.BottomCenter);
            MoPub.showBanner(true);
            hasBanner = true;
        }
    }

    public void hideBanner()
    {
        // Both hides and destroys the banner. showGameReady calls this before loading the Game
        // scene.
        if (hasBanner)
        {
            MoPub.showBanner(false);
            MoPub.destroyBanner();
            hasBanner = false;
        }
    }
}
