/*
 * Builds and runs the main menu: a horizontal CenteredScroll holding three mode tiles between
 * blank end tiles, plus login, boots, help and achievements buttons. init creates the scroll,
 * records the resting world position of each button and of the scroll when centred on each tile,
 * then restores the last chosen tile from SettingsStore. The tween coroutines move these widgets
 * offscreen and back to the recorded positions. A tile, boots or login tap sets dontMove so only
 * one navigation starts until OnEnable clears it, and a tile tap stores its index and retargets
 * scrollPanePos so the next tweenIn returns to that tile. Escape opens a quit overlay that pauses
 * scrolling and tile taps until it is dismissed.
 */
using UnityEngine;
using System.Collections;

public class MainMenu : Menu
{
    /// <summary>
    /// Slot indices in the scroll pane, used both for scrolling and for placement at sizex * index
    /// along x. With sizex 620, Fan Challenge sits at x 0, World Domination at 620 and Time Attack
    /// at 1240.
    /// </summary>
    public const int WorldDomIndex = 1;
	public const int FanChallengeIndex = 0;
	public const int TimeAttackIndex = 2;

    /// <summary>
    /// Created in init; every method that touches it assumes init has already run.
    /// </summary>
    private CenteredScroll scrollPane;

	public Button achievementsButton;
    public Animation iconAnimation;
    public SpriteRenderer flag;
    public GameObject logoutIcon;
    public GameObject loginIcon;
    public GameObject offlineIcon;
    public TextMesh nameField;
    public GameObject title;
	public GameObject gameCenterAchievementsIcon;
	public GameObject googlePlusAchievementsIcon;
    public Button loginButton;
    public Button bootsButton;
    public Button helpButton;

	/// <summary>
	/// Cached by updateName and OnEnable; onLoginButtonClicked reads it to choose between login and
	/// logout.
	/// </summary>
	bool isAnonymous;
	/// <summary>
	/// Last player id seen by OnEnable; 0 means no id has been cached yet.
	/// </summary>
	int playerId;

	private StickFootballItem mainMenuWorldDomTile;
	private StickFootballItem mainMenuTimeAttackTile;
	private StickFootballItem mainMenuFanChallengeTile;

	WarningYesNoOverlay warningOverlay;

	/// <summary>
	/// Gates the Escape handling in Update; false while the quit overlay is open.
	/// </summary>
	bool isMainMenuActive;

	/// <summary>
	/// Resting world positions captured at the end of init; tweenFromSplash and tweenIn move
	/// widgets back to them.
	/// </summary>
	Vector3 helpButtonPos;
	Vector3 bootsButtonPos;
	Vector3 achievementButtonPos;
	Vector3 loginButtonPos;
	Vector3 titlePos;
	Vector3 scrollPanePos;
	/// <summary>
	/// World position of the scroll pane when centred on each tile, captured in init; a tile tap
	/// copies one of these into scrollPanePos.
	/// </summary>
	Vector3 fanChallengePos;
	Vector3 worldDomPos;
	Vector3 timeAttackPos;
	/// <summary>
	/// Navigation lock set by the first tile, boots or login tap and cleared only in OnEnable.
	/// </summary>
	bool dontMove;

    /// <summary>
    /// sizex is both the tile spacing and the scroll step passed to CenteredScroll; sizey is the
    /// per-index offset on local y.
    /// </summary>
    private float sizex = 620;
    private float sizey = 360;

    /// <summary>
    /// Sets the scroll content width: 620 * 3 = 1860.
    /// </summary>
    private int numItems = 3;

	/// <summary>
	/// Runs each time the menu object is enabled, so it re-syncs the player display and re-arms
	/// handlers that taps removed.
	/// </summary>
	void OnEnable()
    {
        App.instance.ResetMenuBackground();

        updateName();
		// A stored id different from the cached one means the signed-in player changed, so the
		// display is refreshed and the new id cached; with nothing cached yet, the id is only
		// recorded.
		if (playerId != 0)
		{
			if (SettingsStore.retrieveSetting<int>(SettingsIds.playerId) != playerId) 
            {
				nameField.text = SettingsStore.retrieveSetting<string>(SettingsIds.playerFullName);
				isAnonymous = SettingsStore.retrieveSetting<bool>(SettingsIds.isAnonymous);

				logoutIcon.SetActive (JsonRequest.isOnline && !isAnonymous);
				loginIcon.SetActive (JsonRequest.isOnline && isAnonymous);
				offlineIcon.SetActive (!JsonRequest.isOnline);
				playerId = SettingsStore.retrieveSetting<int>(SettingsIds.playerId);
			}
		}
		else
		{
			playerId = SettingsStore.retrieveSetting<int>(SettingsIds.playerId);
		}

        // The boot check runs before hasToVisitBootRoom is read, so the icon state below reflects
        // it.
        ProgressStore.checkBootUnlocked();

        if (SettingsStore.retrieveSetting<bool>(SettingsIds.hasToVisitBootRoom))
        {
            iconAnimation.Play("IconFlash_Anim");
        }
        else
        {
            iconAnimation.Play("IconIdle_Anim");
        }

		// enable achievement button if is logged in to game center
		enableAchievementButton();

		NotificationsManager.checkRegistration();

		// The tiles are still null on the first enable, before init creates them, so subscription
		// is skipped then. Each tile handler unsubscribes itself on tap, and this is where it is
		// re-added.
		if (mainMenuWorldDomTile != null)
			mainMenuWorldDomTile.click += onWorldDomItemClicked;
		if (mainMenuTimeAttackTile != null)
			mainMenuTimeAttackTile.click += onTimeAttackItemClicked;
		if (mainMenuFanChallengeTile != null)
			mainMenuFanChallengeTile.click += onFanChallengeItemClicked;

		// onLoginButtonClicked also removes itself on tap; this re-adds it.
		loginButton.click += onLoginButtonClicked;

		// Releases the navigation lock so the next tap can navigate again.
		dontMove = false;
	}

	void OnDisable()
	{
		// Stops the repeating checkForGooglePlusLogout started by onAchievementsButtonClicked.
		CancelInvoke();
	}

    /// <summary>
    /// Replaces the base back-button behaviour: Escape opens the quit warning, and only while the
    /// menu is active and not tweening. base.Update is not called.
    /// </summary>
    protected override void Update()
    {
        // quit app if backkey pressed
		if (isMainMenuActive && !tweening && Input.GetKeyDown(KeyCode.Escape))
		{
			showCloseAppWarning();
		}
    }

    /// <summary>
    /// Order matters: the scroll pane must exist before tiles are parented to it, and positions are
    /// recorded only after the saved tile has been restored.
    /// </summary>
    public override void init()
    {
        Resources.UnloadUnusedAssets();

		App.instance.showBanner();
		isMainMenuActive = true;

        updateName();

        // The content rect starts half a tile left of the origin (-310) and spans 1860; each item
        // view covers the whole screen.
        Rect scrollViewRect = new Rect(-sizex * 0.5f, -Dimensions.screenHeight * 0.5f, sizex * numItems, Dimensions.screenHeight);
        Rect itemViewRect = new Rect(-Dimensions.screenWidth * 0.5f, -Dimensions.screenHeight * 0.5f, Dimensions.screenWidth, Dimensions.screenHeight);

        scrollPane = (new GameObject("scroll")).AddComponent<CenteredScroll>();
        scrollPane.transform.parent = transform;
        // One unit lower z than its own default, so the pane sits in front along z.
        scrollPane.transform.localPosition = new Vector3(scrollPane.transform.localPosition.x, scrollPane.transform.localPosition.y, scrollPane.transform.localPosition.z - 1);

        scrollPane.init(scrollPane.gameObject, scrollViewRect, itemViewRect, CenteredScroll.Direction.X, sizex);

		// Blank end tiles at slots -4 to -1 and 3 to 6 pad both sides of the three mode tiles.
		createMainMenuEndTile(-4);
		createMainMenuEndTile(-3);
		createMainMenuEndTile(-2);
		createMainMenuEndTile(-1);

		createWorldDomItem(WorldDomIndex);
		createFanChallengeItem(FanChallengeIndex);
		createTimeAttackTile(TimeAttackIndex);
		
		createMainMenuEndTile(3);
		createMainMenuEndTile(4);
		createMainMenuEndTile(5);
		createMainMenuEndTile(6);
		
		// Each tile is centred instantly in turn so the pane's position for it can be recorded;
		// these become the scrollPanePos targets when a tile is chosen.
		scrollPane.scrollToItemInstantly (WorldDomIndex);
		worldDomPos = scrollPane.transform.position;

		scrollPane.scrollToItemInstantly (FanChallengeIndex);
		fanChallengePos = scrollPane.transform.position;

		scrollPane.scrollToItemInstantly (TimeAttackIndex);
		timeAttackPos = scrollPane.transform.position;

		// The pane is left centred on the last chosen tile, and scrollPanePos below records that
		// position as the default return target.
		int index = SettingsStore.retrieveSetting<int>(SettingsIds.mainMenuLastSelectedTile);
		scrollPane.scrollToItemInstantly (index);

        bootsButton.click += onBootsButtonClicked;
        helpButton.click += onHelpButtonClicked;
        loginButton.click += onLoginButtonClicked;

        helpButtonPos = helpButton.transform.position;
        bootsButtonPos = bootsButton.transform.position;
        achievementButtonPos = achievementsButton.transform.position;
        loginButtonPos = loginButton.transform.position;
        titlePos = title.transform.position;
        scrollPanePos = scrollPane.transform.position;

		enableAchievementButton();
    }

	/// <summary>
	/// Polled every second after the Google Play achievements UI is opened. Once the session is no
	/// longer authenticated, local progress is cleared before the player is logged out.
	/// </summary>
	void checkForGooglePlusLogout()
	{
		if (!GooglePlusManager.instance.authenticated)
		{
			ProgressStore.ClearPlayerProgressForCleanLogin();
			App.instance.logoutPlayerNoBackButton();
		}
	}

	/// <summary>
	/// All achievement UI is hidden and its handler removed first, then shown for Game Center, which
	/// wins over Google Play when both are authenticated.
	/// </summary>
	public void enableAchievementButton()
	{
		gameCenterAchievementsIcon.SetActive (false);
		googlePlusAchievementsIcon.SetActive (false);
		achievementsButton.gameObject.SetActive (false);
		// Removing before adding leaves at most one subscription, even though both OnEnable and
		// init call this method.
		achievementsButton.click -= onAchievementsButtonClicked;
		
		if (GameCenterManager.instance.authenticated)
		{
			gameCenterAchievementsIcon.SetActive (true);
			googlePlusAchievementsIcon.SetActive (false);
			achievementsButton.gameObject.SetActive (true);
			achievementsButton.click += onAchievementsButtonClicked;
		}
		else if (GooglePlusManager.instance.authenticated)
		{
			gameCenterAchievementsIcon.SetActive (false);
			googlePlusAchievementsIcon.SetActive (true);
			achievementsButton.gameObject.SetActive (true);
			achievementsButton.click += onAchievementsButtonClicked;
		}
	}

	/// <summary>
	/// Deactivation drops the achievements handler; enableAchievementButton adds it back the next
	/// time the menu is enabled.
	/// </summary>
	public override void setActive(bool isActive)
	{
		if (!isActive)
			achievementsButton.click -= onAchievementsButtonClicked;

		base.setActive(isActive);
	}

    /// <summary>
    /// Exactly one status icon is shown: logout when online with a named account, login when online
    /// and anonymous, offline when there is no connection.
    /// </summary>
    void updateName()
    {
        nameField.text = SettingsStore.retrieveSetting<string>(SettingsIds.playerFullName);
        isAnonymous = SettingsStore.retrieveSetting<bool>(SettingsIds.isAnonymous);
        logoutIcon.SetActive(JsonRequest.isOnline && !isAnonymous);
        loginIcon.SetActive(JsonRequest.isOnline && isAnonymous);
        offlineIcon.SetActive(!JsonRequest.isOnline);
    }

    /// <summary>
    /// Needs init to have run, since it returns widgets to the positions recorded there. Each
    /// widget is snapped offscreen, then moved back in a flow staggered by 0.05 s; unlike tweenIn,
    /// the title is not moved.
    /// </summary>
    public IEnumerator tweenFromSplash()
    {
		App.instance.showBanner();
        tweening = true;

        scrollPane.transform.position = TweenHelper.getTargetPosition(scrollPane.transform.position, TweenHelper.instance.scrollOutLeft);
        achievementsButton.transform.position = TweenHelper.getTargetPosition(achievementsButton.transform.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X);
        loginButton.transform.position = TweenHelper.getTargetPosition(loginButton.transform.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X);
		bootsButton.transform.position = TweenHelper.getTargetPosition(bootsButton.transform.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X);
		helpButton.transform.position = TweenHelper.getTargetPosition(helpButton.transform.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X);

		GoTweenFlow flow = new GoTweenFlow();
		flow.insert(0, createPosTween(scrollPane.transform, scrollPanePos));
		flow.insert(0.05f, createPosTween(achievementsButton.transform, achievementButtonPos));
		flow.insert(0.1f, createPosTween(loginButton.transform, loginButtonPos));
		flow.insert(0.15f, createPosTween(bootsButton.transform, bootsButtonPos));
		flow.insert(0.2f, createPosTween(helpButton.transform, helpButtonPos));
		flow.play();
		
		// Yields once per frame until the flow completes; tweening stays true meanwhile, which
		// blocks Escape.
		while (flow.state != GoTweenState.Complete)
			yield return null;
		
		flow.destroy();
		tweening = false;
    }

    /// <summary>
    /// Same entrance as tweenFromSplash, with the title joining at 0.25 s. The scroll pane returns
    /// to scrollPanePos, which a tile tap may have set to that tile's recorded position.
    /// </summary>
    public override IEnumerator tweenIn()
    {
		App.instance.showBanner();
		tweening = true;
		
		scrollPane.transform.position = TweenHelper.getTargetPosition(scrollPane.transform.position, TweenHelper.instance.scrollOutLeft);
		achievementsButton.transform.position = TweenHelper.getTargetPosition(achievementsButton.transform.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X);
		loginButton.transform.position = TweenHelper.getTargetPosition(loginButton.transform.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X);
		bootsButton.transform.position = TweenHelper.getTargetPosition(bootsButton.transform.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X);
		helpButton.transform.position = TweenHelper.getTargetPosition(helpButton.transform.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X);
		title.transform.position = TweenHelper.getTargetPosition(title.transform.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X);
		
		GoTweenFlow flow = new GoTweenFlow();
		flow.insert(0, createPosTween(scrollPane.transform, scrollPanePos));
		flow.insert(0.05f, createPosTween(achievementsButton.transform, achievementButtonPos));
		flow.insert(0.1f, createPosTween(loginButton.transform, loginButtonPos));
		flow.insert(0.15f, createPosTween(bootsButton.transform, bootsButtonPos));
		flow.insert(0.2f, createPosTween(helpButton.transform, helpButtonPos));
		flow.insert(0.25f, createPosTween(title.transform, titlePos));
		flow.play();
		
		while (flow.state != GoTweenState.Complete)
			yield return null;
		
		flow.destroy();

		// The pane is snapped to the saved tile after the flow, so it ends centred on that tile.
		int index = SettingsStore.retrieveSetting<int>(SettingsIds.mainMenuLastSelectedTile);
		scrollPane.scrollToItemInstantly (index);

		tweening = false;

		// Assets are unloaded one frame after the transition ends.
		yield return null;
		Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Widgets leave in the order help, boots, achievements, login, title, then scroll at 0.3 s.
    /// Targets are computed from current positions when the flow is built, and no positions are
    /// recorded here.
    /// </summary>
    public override IEnumerator tweenOut()
    {
        tweening = true;

        GoTweenFlow flow = new GoTweenFlow();
        flow.insert(0.05f, createPosTween(helpButton.transform, TweenHelper.getTargetPosition(helpButton.transform.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X)));
        flow.insert(0.1f, createPosTween(bootsButton.transform, TweenHelper.getTargetPosition(bootsButton.transform.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X)));
		flow.insert(0.15f, createPosTween(achievementsButton.transform, TweenHelper.getTargetPosition(achievementsButton.transform.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X)));
		flow.insert(0.2f, createPosTween(loginButton.transform, TweenHelper.getTargetPosition(loginButton.transform.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X)));
		flow.insert(0.25f, createPosTween(title.transform, TweenHelper.getTargetPosition(title.transform.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X)));
		flow.insert(0.3f, createPosTween(scrollPane.transform, TweenHelper.getTargetPosition(scrollPane.transform.position, TweenHelper.instance.scrollOutLeft)));

        flow.play();

        while (flow.state != GoTweenState.Complete)
            yield return null;

        flow.destroy();
        tweening = false;
    }

	void onAchievementsButtonClicked()
    {
		if (GooglePlusManager.instance.authenticated)
		{
			GooglePlusManager.instance.showAchievementsUI();
			// The first check runs after 1 s and repeats every 1 s until the menu is disabled; a
			// check already running from an earlier tap is cancelled first.
			CancelInvoke();
			InvokeRepeating ("checkForGooglePlusLogout", 1, 1);
		}
    }

    /// <summary>
    /// Opens Game Center achievements only on a successful authentication; a failure does nothing.
    /// </summary>
    void onGameCenterAuthenticated(bool success, SocialUserData userData)
    {
		if (success)
		{
			GameCenterManager.instance.showAchievementsUI();
		}
	}
	
	/// <summary>
	/// Opens Google Play achievements only on a successful authentication; a failure does nothing.
	/// </summary>
	void onGooglePlusAuthenticated(bool success, SocialUserData userData)
	{
		if (success)
		{
			GooglePlusManager.instance.showAchievementsUI();
		}
	}

	/// <summary>
	/// Places the tile at (sizex * index, sizey * index, -0.1); for index 1 that is (620, 360,
	/// -0.1). The tap handler is subscribed here, and OnEnable re-adds it after a tap.
	/// </summary>
	private void createWorldDomItem(int index)
	{
		string text = StringsStore.retrieve ("worldDominationTile");
		mainMenuWorldDomTile = MenuManager.instance.instantiateStickFootballWorldDomItem();
		mainMenuWorldDomTile.init(text);
		mainMenuWorldDomTile.transform.parent = scrollPane.transform;
		mainMenuWorldDomTile.transform.localPosition = new Vector3(sizex * index, sizey * index, -0.1f);
		mainMenuWorldDomTile.click += onWorldDomItemClicked;
	}

	private void createTimeAttackTile(int index)
	{
		string text = StringsStore.retrieve ("timeAttackTile");
		mainMenuTimeAttackTile = MenuManager.instance.instantiateStickFootballAllStarItem();
		mainMenuTimeAttackTile.init(text);
		mainMenuTimeAttackTile.transform.parent = scrollPane.transform;
		mainMenuTimeAttackTile.transform.localPosition = new Vector3(sizex * index, sizey * index, -0.1f);
		mainMenuTimeAttackTile.click += onTimeAttackItemClicked;
	}

	private void createFanChallengeItem(int index)
	{
		string text = StringsStore.retrieve ("fanChallengeTile");
		mainMenuFanChallengeTile = MenuManager.instance.instantiateStickFootballFanChallengeItem();
		mainMenuFanChallengeTile.init(text);
		mainMenuFanChallengeTile.transform.parent = scrollPane.transform;
		mainMenuFanChallengeTile.transform.localPosition = new Vector3(sizex * index, sizey * index, -0.1f);
		mainMenuFanChallengeTile.click += onFanChallengeItemClicked;
	}

	/// <summary>
	/// End tiles use the same placement as mode tiles, so slot -4 lands at (-2480, -1440) and slot
	/// 6 at (3720, 2160). They get no click handler.
	/// </summary>
	private void createMainMenuEndTile(int index)
	{
		GameObject endWall = MenuManager.instance.instantiateMainMenuEndTile();
		endWall.transform.parent = scrollPane.transform;
		endWall.transform.localPosition = new Vector3(sizex * index, sizey * index, -0.1f);
	}

	/// <summary>
	/// The first tap sets the lock and unsubscribes, so repeat taps do nothing until OnEnable.
	/// scrollPanePos is set before entering the mode so the next tweenIn returns to this tile.
	/// </summary>
	void onWorldDomItemClicked()
    {
		if (!dontMove)
		{
			dontMove = true;
			mainMenuWorldDomTile.click -= onWorldDomItemClicked;

			scrollPanePos = worldDomPos;
			SettingsStore.storeSetting(SettingsIds.mainMenuLastSelectedTile, WorldDomIndex);
			App.instance.enterWorldDomMode();
		}
    }
	
	/// <summary>
	/// Same flow as the World Domination tile, storing index 2 and the Time Attack scroll position.
	/// </summary>
	void onTimeAttackItemClicked()
	{
		if (!dontMove)
		{
			dontMove = true;
			mainMenuTimeAttackTile.click -= onTimeAttackItemClicked;

			scrollPanePos = timeAttackPos;
			SettingsStore.storeSetting(SettingsIds.mainMenuLastSelectedTile, TimeAttackIndex);
			App.instance.enterTimeAttackMode();
		}
	}
	
	/// <summary>
	/// Same flow as the World Domination tile, storing index 0 and the Fan Challenge scroll
	/// position.
	/// </summary>
	void onFanChallengeItemClicked()
	{
		if (!dontMove)
		{
			dontMove = true;
			mainMenuFanChallengeTile.click -= onFanChallengeItemClicked;

			scrollPanePos = fanChallengePos;
			SettingsStore.storeSetting(SettingsIds.mainMenuLastSelectedTile, FanChallengeIndex);
			App.instance.enterFanChallengeMode();
		}
	}

    /// <summary>
    /// Sets the lock without unsubscribing; the lock alone blocks repeat taps until OnEnable.
    /// </summary>
    private void onBootsButtonClicked()
    {
		if (!dontMove)
		{
			dontMove = true;
			StartCoroutine(App.instance.showBootRoomMenu());
		}
    }

	/// <summary>
	/// Not gated by dontMove, unlike the other navigation taps.
	/// </summary>
	private void onHelpButtonClicked()
	{
		StartCoroutine(App.instance.showGarteNoMenu());
	}

	/// <summary>
	/// When offline, the tap only sets the lock and removes the handler; both are restored by
	/// OnEnable.
	/// </summary>
	private void onLoginButtonClicked()
	{
		if (!dontMove)
		{
			dontMove = true;
	        loginButton.click -= onLoginButtonClicked;
	
	        if (JsonRequest.isOnline)
	        {
	            if (isAnonymous)
	            {
	                App.instance.loginPlayer();
	            }
	            else
	            {
	                App.instance.logoutPlayer();
	            }
	        }
		}
    }

    /// <summary>
    /// Scrolling and tile taps are paused before the overlay appears, so nothing behind it
    /// responds.
    /// </summary>
    private void showCloseAppWarning()
    {
        setMainMenuActive(false);

        warningOverlay = MenuManager.instance.instantiateWarningOverlay();
		warningOverlay.init(StringsStore.retrieve("quitApp"), true);
        warningOverlay.onYesButtonClicked += warningOverlayYesButtonClick;
        warningOverlay.onNoButtonClicked += warningOverlayNoButtonClick;
    }

    /// <summary>
    /// Handlers are removed before quitting the application.
    /// </summary>
    void warningOverlayYesButtonClick()
    {
        warningOverlay.onYesButtonClicked -= warningOverlayYesButtonClick;
        warningOverlay.onNoButtonClicked -= warningOverlayNoButtonClick;

		Application.Quit();
    }

    /// <summary>
    /// The overlay is destroyed and scrolling and tile taps are resumed.
    /// </summary>
    void warningOverlayNoButtonClick()
    {
        warningOverlay.onYesButtonClicked -= warningOverlayYesButtonClick;
        warningOverlay.onNoButtonClicked -= warningOverlayNoButtonClick;

        Destroy(warningOverlay.gameObject);

        setMainMenuActive(true);
    }

    /// <summary>
    /// Has no null checks, unlike OnEnable, so the tiles must already exist from init.
    /// </summary>
    void setMainMenuActive(bool isActive)
    {
        isMainMenuActive = isActive;
        scrollPane.enableScroll = isActive;

		if (isActive)
		{
			mainMenuWorldDomTile.click += onWorldDomItemClicked;
			mainMenuTimeAttackTile.click += onTimeAttackItemClicked;
			mainMenuFanChallengeTile.click += onFanChallengeItemClicked;
		}
		else
		{
			mainMenuWorldDomTile.click -= onWorldDomItemClicked;
			mainMenuTimeAttackTile.click -= onTimeAttackItemClicked;
			mainMenuFanChallengeTile.click -= onFanChallengeItemClicked;
		}
    }
}
