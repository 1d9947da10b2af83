/*
 * Drives a Unity menu screen for the fan challenge. On init it fills provisional fields from
 * stored settings, hooks up the buttons and asks the server for the player's status. The success
 * callback fills the fixture, rank, results bar and league table, stores the details, and may
 * start a coroutine that shows newly unlocked merchandise. The tween coroutines slide panels
 * off-screen and back to positions captured in init. The shared tweening and dontMove flags make
 * the button handlers ignore taps while panels are moving, and m_exitingScreen turns late server
 * callbacks into no-ops. The about panel is a horizontal scroll of pages, and Update keeps its
 * page dots in step with the scroll.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

#pragma warning disable 0618

/// <summary>
/// tweening, backButton and createPosTween are not declared here, so they come from the Menu base
/// class; the panel and text fields are assigned on the component.
/// </summary>
public class FanChallengeFixtureMenu : Menu
{
	public Transform detailsBox;
	public Transform fixtureBox;
	public Transform tableBox;
	public Transform merchBox;
	public Transform newMerchBox;
	public FixtureCharacterShow playerTeamCharacter;
	public FixtureCharacterShow opponentTeamCharacter;
	public AvatarShow playerAvatar;
	public TextMesh nameField;
	public TextMesh levelField;
	public TextMesh fanField;
	public TextMesh rankField;
	public TextMesh tablePanelTitle;
	public TextMesh merchPanelTitle;
	public TextMesh merchStats;
	public CCText playerTeamField;
	public CCText opponentTeamField;
	public CCText connectionError;
	public CCText schedulingTitle;
	public CCText schedulingBody;
	public CCText merchUnlockedText;
	public FanChallengeClock fixtureClock;
	public SpriteRenderer rankRenderer;
	
	public Sprite[] rankLevels;
	public GameObject newMerchFloater;
	/// <summary>
	/// Fetched from newMerchBox in init, then rewound, slowed and played through the clip named
	/// below when a new item is revealed.
	/// </summary>
	private Animation newMerchAnim;
	const string newMerchAnimName = "NewMerch_Anim";
	
	public FanChallengeTablePanel tablePanel;
	public GameObject fixtureLoader;
	public GameObject tableLoader;
	public GameObject fixtureDetails;
	public GameObject fixtureDetailsOffline;

	public GameObject aboutPanel;
	public CenteredHorizontalScroll aboutScroll;
	public GameObject[] aboutPages;
	/// <summary>
	/// Size of one about page, used by initAboutScroll to size the scroll area and by the back
	/// button to reset the scroll to its first page.
	/// </summary>
	const float s_aboutPanelWidth = 1046f;
	const float s_aboutPanelHeight = 1167f;
	/// <summary>
	/// Last page whose dot was selected; Update compares it with the scroll's current item so the
	/// dots are only updated when the page changes.
	/// </summary>
	int currentAboutPage = 0;
	
	public SwipeScreenDot swipeScreenDot;
	public Transform pageDotHolder;
	SwipeScreenDot[] pageDots;
	/// <summary>
	/// Dot i sits at x = 70 * i, and the holder is shifted left by half the span; with three pages
	/// the dots land at -70, 0 and 70.
	/// </summary>
	const int DOT_SPACING = 70;
	
	public GameObject schedulingPanel;
	public GameObject tableConnectionWarning;

	public ValueBarTexturedDoubleEnded resultsToDateBar;

	const float FAN_BAR_WIDTH = 455.0f;

	/// <summary>
	/// Used only as the denominator in the merch count text; it is not checked against what the
	/// server sends.
	/// </summary>
	const int TOTAL_MERCHANDISE_ITEMS = 27;

	public Material merchandiseMaterial;

	public Button aboutButton;
	public Button aboutButtonOffline;
	public Button playButton;
	public Button tableButton;
	public Button merchButton;
	public Button rankButton;

	public Transform headerLogo;
	public Transform headerText;

	/// <summary>
	/// Positions captured in init before any panel is moved; the tween-in coroutines use them as
	/// on-screen targets.
	/// </summary>
	Vector3 aboutPanelPos;
	Vector3 detailsBoxPos;
	Vector3 fixtureBoxPos;
	Vector3 tableBoxPos;
	Vector3 merchBoxPos;
	Vector3 headerLogoPos;
	Vector3 headerTextPos;
	/// <summary>
	/// Captured before init moves the box off to the right, so it holds the on-screen slot that
	/// showNewMerchandiseCR slides the box into.
	/// </summary>
	Vector3 newMerchBoxPos;

	/// <summary>
	/// Fixture end as Unix seconds; it stays zero until a fixture with a non-zero id arrives, and
	/// Update only runs the clock while it is non-zero.
	/// </summary>
	long endTime;
	/// <summary>
	/// Chooses whether the tweens move the details box or the about panel.
	/// </summary>
	bool showingAbout = false;
	/// <summary>
	/// True while the new-merch box is on screen, so the tween-outs move it instead of the fixture
	/// box.
	/// </summary>
	bool showingNewMerchBox = false;
	/// <summary>
	/// Merch item currently shown in merchBox; showNewMerchandiseCR replaces it and OnDestroy
	/// destroys it.
	/// </summary>
	MerchandiseItem newMerchItem;

	/// <summary>
	/// Marks whether this screen is exiting and there is no point performing actions that involving drawing GUI.
	/// </summary>
	private bool m_exitingScreen = false;
	/// <summary>
	/// The target Fan Team for the player. Used to draw objects.
	/// </summary>
	private FanTeam playerFanTeam;

	/// <summary>
	/// Set for the whole run of showNewMerchandiseCR; the button handlers ignore taps and
	/// backToMainCR waits while it is true.
	/// </summary>
	private bool dontMove = false;

	public override void init ()
	{
		//Flag whether this screen is exiting. Used primarily for server requests to quickly exit so that the screen doesn't do the old draw of GUI if the server has returned after we exited.
		m_exitingScreen = false;
		
		//Fix background tiles
		App.instance.SetMenuBackgroundForTeam(null);
		
		// The material is tinted only when both colours are stored; otherwise it keeps whatever
		// colours it already had.
		string player_colour = SettingsStore.retrieveSetting<string> (SettingsIds.fcPrimaryColour);
		string opponent_colour = SettingsStore.retrieveSetting<string>(SettingsIds.fcSecondaryColour);
		if (player_colour != null && opponent_colour != null) {
			merchandiseMaterial.SetColor("_TintColor", StickUtil.hexToColor (player_colour));
			merchandiseMaterial.SetColor("_ColorDetailIn", Color.black);
			merchandiseMaterial.SetColor("_ColorDetailOut", StickUtil.hexToColor (opponent_colour));
		}
		newMerchAnim = newMerchBox.gameObject.GetComponent<Animation>();
		
		fixtureDetails.SetActive (false);
		fixtureDetailsOffline.SetActive (false);
		tableConnectionWarning.SetActive (false);
		schedulingPanel.SetActive (false);
		showingAbout = false;
		showingNewMerchBox = false;
		
		backButton.click += onBackButtonClicked;
		aboutButtonOffline.click += onAboutButtonClicked;
		aboutButton.click += onAboutButtonClicked;
		playButton.click += onPlayButtonClicked;
		tableButton.click += onTableButtonClicked;
		merchButton.click += onMerchButtonClicked;
		rankButton.click += onRankButtonClick;
		
		base.init ();
		
		// The reply arrives through the two events subscribed below, either
		// fanPlayerDetailsReceived or fanPlayerDetailsFailed.
		int playerId = SettingsStore.retrieveSetting<int> (SettingsIds.playerId);
		GarteNoLogin api = new GarteNoLogin ();
		api.retrieveFanChallengePlayerDetails (playerId);
		api.retrieveFanChallengePlayerDetailsComplete += fanPlayerDetailsReceived;
		api.retrieveFanChallengePlayerDetailsFailed += fanPlayerDetailsFailed;
		
		// Store original positions before moving them off-screen
		aboutPanelPos = aboutPanel.transform.position;
		// These must be read before any tween moves the boxes, or the tween-ins would return the
		// boxes to off-screen spots.
		detailsBoxPos = detailsBox.transform.position;
		fixtureBoxPos = fixtureBox.transform.position;
		tableBoxPos = tableBox.transform.position;
		merchBoxPos = merchBox.transform.position;
		
		// Store original header positions also
		headerLogoPos = headerLogo.position;
		headerTextPos = headerText.position;
		
		// Move new merch box off-screen, ready to receive player data
		newMerchBoxPos = newMerchBox.position;
		// Only x changes, so the box keeps its height and depth and can slide straight back to
		// newMerchBoxPos.
		newMerchBox.position = TweenHelper.getTargetPosition(newMerchBox.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X);

		// Provisional name and fan text from the stored settings; fanPlayerDetailsReceived
		// overwrites both with server values and team colours.
		Color player_main_colour = Color.white;
		string player_team_colour = SettingsStore.retrieveSetting<string>(SettingsIds.fcPrimaryColour);
		if (player_team_colour != null) {
			player_main_colour = StickUtil.hexToColor(player_team_colour);
		}
		
		nameField.text = SettingsStore.retrieveSetting<string>(SettingsIds.playerFullName);
		nameField.color = player_main_colour;

		string fcPlayerTeam = SettingsStore.retrieveSetting<string> (SettingsIds.fcPlayerTeam);
		if (fcPlayerTeam != null) {
			fanField.text = fcPlayerTeam.ToUpper () + " " + StringsStore.retrieve ("fcFan");
			fanField.color = player_main_colour;
		}
		
		merchPanelTitle.text = StringsStore.retrieve ("fcMerchandise");
		connectionError.Text = StringsStore.retrieve("Check your internet connection").ToUpper();
		schedulingTitle.Text = StringsStore.retrieve("fcFixtureProcessingHeader");
		schedulingBody.Text = StringsStore.retrieve("fcFixtureProcessing");
		merchUnlockedText.Text = StringsStore.retrieve("fcMerchUnlocked");
		// Starts the results bar with an empty label; its fill targets are set once fixture data
		// arrives.
		resultsToDateBar.init(string.Empty);
		createAboutPageDots();
		initAboutScroll();
		
		// Tapping the fixture clock opens the about panel.
		Button clockButton = fixtureClock.gameObject.GetComponent<Button>();
		clockButton.click += OnClockButtonPressed;
	}

	public void refreshPlayerAvatar () {
		playerAvatar.refreshPlayerAvatar ();
	}
	
	/// <summary>
	/// Success callback for the status request. It fills the merch box, rank and level text, the
	/// fixture or scheduling panel, and the league table, then stores the details, which may start
	/// the new-merch sequence.
	/// </summary>
	void fanPlayerDetailsReceived (FanChallengePlayerStatusData fanTeamData) {
		//Exit early if this screen is exiting
		if (m_exitingScreen)
		{
			Debug.Log("FansChallengeFixtureMenu. Ignoring fans data received from server because this screen is exiting.");
			return;
		}
		
		//Store the player's fan team, used in the merchandise box
		playerFanTeam = fanTeamData.playerData.fanTeam;
		fillMerchandiseBox();
		
		//Fix background tiles
		Color player_team_colour = StickUtil.hexToColor(fanTeamData.playerData.fanTeam.primaryColour);
		App.instance.SetMenuBackgroundForTeam(fanTeamData.playerData.fanTeam);
		
		fixtureLoader.SetActive (false);
		string[] unlocked_merchandise = fanTeamData.merchandise;
		// For example, five unlocked items shows "5 / 27".
		merchStats.text = (unlocked_merchandise.Length) + " / " + TOTAL_MERCHANDISE_ITEMS;
		
		int rankLevel = 0;
		int rankProgress = 0;
		// Splits the single level value into a rank level and a progress value through the two ref
		// arguments.
		FanChallengePlayerData.parseLevel (fanTeamData.playerData.level, ref rankLevel, ref rankProgress);
		// Unlockables are checked against the rank level, not the rank progress.
		ProgressStore.checkFanChallengeUnlockablesForLevel (rankLevel);
		rankField.text = rankLevel.ToString();
		// Looks up a per-level string key; a rank level of 3 reads "fcLevel3".
		levelField.text = StringsStore.retrieve("fcLevel" + rankLevel).ToUpper();
		fanField.text = fanTeamData.playerData.fanTeam.name.ToUpper() + " " + StringsStore.retrieve ("fcFan");
		fanField.color = player_team_colour;
		nameField.color = player_team_colour;
		
		
		// A fixture id of zero shows the scheduling panel; endTime is not set in that case, so the
		// clock stays still.
		if (fanTeamData.fixtureData.fixtureId == 0) {
			schedulingPanel.SetActive (true);
			fixtureDetails.SetActive (false);
		} else {
			SettingsStore.storeOpponentTeam (fanTeamData.fixtureData.opponentTeam);

			playerTeamField.Text = fanTeamData.fixtureData.playerTeam.name.ToUpper ();
			opponentTeamField.Text = fanTeamData.fixtureData.opponentTeam.name.ToUpper ();

			// Progress 1 maps to rankLevels[0], so rankLevels needs at least as many sprites
			// as the highest progress. Zero or below shows no sprite.
			if (rankProgress > 0) {
				rankRenderer.sprite = rankLevels [rankProgress - 1];
			} else {
				rankRenderer.sprite = null;
			}

			endTime = fanTeamData.fixtureData.endTime;
			playerTeamCharacter.init (fanTeamData.fixtureData.playerTeam);
			opponentTeamCharacter.init (fanTeamData.fixtureData.opponentTeam);
			
			resultsToDateBar.fillBarLeft.color = StickUtil.hexToColor(fanTeamData.fixtureData.playerTeam.primaryColour);
			// The right fill takes a colour from the opponent team that contrasts with the
			// player's colour on the left.
			resultsToDateBar.fillBarRight.color = fanTeamData.fixtureData.opponentTeam.getContrastingColour(resultsToDateBar.fillBarLeft.color);
			float leftPercentage;
			float playerFanScore = fanTeamData.fixtureData.playerTeamPoints;
			float opponentFanScore = fanTeamData.fixtureData.opponentTeamPoints;
			// When both scores are zero the bar splits evenly, which avoids dividing 0 by 0. For
			// example, 30 to 10 gives a left share of 0.75 and a right share of 0.25.
			if (opponentFanScore + playerFanScore == 0.0f)
			{
				leftPercentage = 0.5f;
			}
			else
			{
				leftPercentage = playerFanScore / (opponentFanScore + playerFanScore);
			}
			resultsToDateBar.setTargetValues(leftPercentage, 1.0f - leftPercentage, true);
			
			fixtureDetails.SetActive (true);
		}
		
		tableLoader.SetActive (false);
		tablePanelTitle.text = fanTeamData.leagueData.name.ToUpper();
		tablePanel.init (fanTeamData.leagueData.table);
		// Runs after the display is filled; the end time is stored even when fixtureId is zero.
		storePlayerDetails(fanTeamData.playerData.level, fanTeamData.playerData.fanTeam.name.ToUpper(), fanTeamData.fixtureData.endTime, unlocked_merchandise);
		
	}
	
	/// <summary>
	/// Creates the merch box item only if none is shown yet. It uses the stored display key, or
	/// "merchPoster" when none is stored, and places the item with its own popup scale, position
	/// and rotation at local z -50.
	/// </summary>
	void fillMerchandiseBox()
	{
		if (newMerchItem == null)
		{
			string merchDisplayed = SettingsStore.retrieveSetting<string>(SettingsIds.fcMerchandiseDisplay);
			if (merchDisplayed == null)
			{
				merchDisplayed = "merchPoster";
			}
			MerchandiseItem temp = MerchandiseManager.instance.createMerchItemForKey(merchDisplayed);
			if (temp != null && playerFanTeam != null)
			{
				temp.init(playerFanTeam, true, merchDisplayed, null, true, false);
				float spriteScaling = temp.popupScaling;
				temp.transform.localScale = new Vector3(spriteScaling, spriteScaling, 1.0f);
				temp.transform.parent = merchBox.transform;
				temp.transform.localPosition = temp.popupPosition;
				temp.transform.SetLocalZ(-50.0f);
				temp.transform.localRotation = temp.popupRotation;
				newMerchItem = temp;
			}
		}
	}
	
	/// <summary>
	/// Saves level, team and end time. The merch comparison runs before the seen list is
	/// overwritten, so it compares against the list stored on the previous reply. Only the first
	/// new item is animated; the rest are simply recorded as seen.
	/// </summary>
	void storePlayerDetails (float playerLevel, string playerTeam, int endTime, string[] unlockedMerchandise) {
		SettingsStore.storeSetting (SettingsIds.fcPlayerLevel, playerLevel);
		SettingsStore.storeSetting (SettingsIds.fcPlayerTeam, playerTeam);
		SettingsStore.storeSetting (SettingsIds.fcEndTime, endTime);
		
		//Check if there is any new merchandise
		List<string> unlockedMerchandiseList = null;
		int numNewItems = checkForNewMerchandise(unlockedMerchandise, out unlockedMerchandiseList);
		if (numNewItems > 0)
		{
			//Show first new item
			if (unlockedMerchandiseList.Count > 0)
			{
				StartCoroutine(showNewMerchandiseCR(unlockedMerchandiseList[0]));
			}
		}
		
		//Store all seen items
		SettingsStore.storeSetting (SettingsIds.fcUnlockedMerchandise, string.Join(",", unlockedMerchandise));
	}
	
	/// <summary>
	/// Returns how many server items are missing from the stored seen list and lists them in
	/// merchOut, which stays null when none are new. For example, stored "a,b" with server items a,
	/// b and c gives 1 and ["c"]. When nothing has been stored yet, the result is zero, so
	/// everything counts as already seen.
	/// </summary>
	int checkForNewMerchandise(string[] newMerchandise, out List<string> merchOut)
	{
		int numNewMerch = 0;
		merchOut = null;
		
		if (newMerchandise != null && newMerchandise.Length > 0)
		{
			string alreadySeenMerchandise = SettingsStore.retrieveSetting<string>(SettingsIds.fcUnlockedMerchandise);
			if (alreadySeenMerchandise != null && alreadySeenMerchandise.Length > 0)
			{
				//Have already unlocked some merchandise, create a list
				string[] separators = {","};
				// RemoveEmptyEntries drops blanks, so a stored list such as "a,,b" gives just a
				// and b.
				string[] alreadySeenMerchandiseArray = alreadySeenMerchandise.Split(separators, System.StringSplitOptions.RemoveEmptyEntries);
				List<string> alreadySeenMerchandiseList = new List<string>(alreadySeenMerchandiseArray);
				
				foreach (string merch in newMerchandise)
				{
					if (!alreadySeenMerchandiseList.Contains(merch))
					{
						//There is a new item
						if (merchOut == null)
						{
							merchOut = new List<string>();
						}
						merchOut.Add(merch);
						++numNewMerch;
					}
				}
			}
		}
		
		return numNewMerch;
	}
	
	/// <summary>
	/// Failure callback: hides both loaders and shows the offline fixture panel, the about button
	/// and the table connection warning.
	/// </summary>
	void fanPlayerDetailsFailed (string error) {
		//Exit early if this screen is exiting
		if (m_exitingScreen)
		{
			Debug.Log("FansChallengeFixtureMenu. Ignoring fans error data received from server because this screen is exiting.");
			return;
		}
		
		fixtureLoader.SetActive (false);
		tableLoader.SetActive (false);
		fixtureDetailsOffline.SetActive (true);
		aboutButton.gameObject.SetActive (true);
		tableConnectionWarning.SetActive (true);
	}
	
	void Update () {
		if (endTime != 0) {
			// This goes negative once the fixture has ended and is passed to the clock as it is.
			long secondsToGo = endTime - StickUtil.getUnixEpochNow ();
			fixtureClock.SetTime (secondsToGo);
		}

		// The >= 0 check keeps a negative current item from being passed to ActivateAboutPageDot.
		if (aboutScroll != null && aboutScroll.currentItem != currentAboutPage && aboutScroll.currentItem >= 0)
		{
			ActivateAboutPageDot(aboutScroll.currentItem);
		}
	}
	
	/// <summary>
	/// Places the panels off-screen at once, then tweens them back to their captured positions with
	/// staggered starts: details at 0, merch at 0.2, table at 0.3 and fixture at 0.6. merchBox is
	/// not repositioned first and slides from wherever tweenOut left it. When returning from about,
	/// the details box never left the screen, so only the about panel slides away.
	/// </summary>
	public override IEnumerator tweenIn ()
	{
		App.instance.showBanner();

		tweening = true;

		GoTweenFlow flow = new GoTweenFlow ();

		// Move details box onto screen
		if (!showingAbout) {
			detailsBox.position = TweenHelper.getTargetPosition (detailsBox.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X);
			// Keep the about panel off-screen
			aboutPanel.transform.position = TweenHelper.getTargetPosition (aboutPanel.transform.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X);
		} else {
			// Tween the visible about panel smoothly off-screen in the main tween flow below
			flow.insert (0, createPosTween (aboutPanel.transform, TweenHelper.getTargetPosition (aboutPanel.transform.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X)));
		}

		// Move fixtures panel off-screen
		fixtureBox.position = TweenHelper.getTargetPosition (fixtureBox.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X);
		
		// Move new merch panel off-screen
		newMerchBox.position = TweenHelper.getTargetPosition (newMerchBox.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X);
		
		// Move table panel off-screen
		tableBox.position = TweenHelper.getTargetPosition (tableBox.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X);
		
		if (!showingAbout) {
			flow.insert (0f, createPosTween (detailsBox, detailsBoxPos));
		}
		
		flow.insert (0.6f, createPosTween (fixtureBox, fixtureBoxPos));
		
		flow.insert (0.3f, createPosTween (tableBox, tableBoxPos));
		flow.insert (0.2f, createPosTween (merchBox, merchBoxPos));

		flow.play ();
		while (flow.state != GoTweenState.Complete) {
			yield return null;
		}

		// About page text is hidden only after the panel is off-screen, so it doesn't vanish
		// mid-slide.
		SetAboutPagesActive (false);

		flow.destroy ();

		tweening = false;
		showingAbout = false;

		// Waits one frame, then frees assets no longer referenced.
		yield return null;
		Resources.UnloadUnusedAssets ();
	}

	/// <summary>
	/// Same as tweenIn for arriving from the main screen, but every panel is reset, including
	/// merchBox and the header logo and text, which slide in from opposite sides.
	/// </summary>
	public IEnumerator tweenInFromMain () {

		App.instance.showBanner();

		tweening = true;

		GoTweenFlow flow = new GoTweenFlow ();

		// Move details box onto screen
		detailsBox.position = TweenHelper.getTargetPosition (detailsBox.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X);
		
		// Move the about panel off-screen
		aboutPanel.transform.position = TweenHelper.getTargetPosition (aboutPanel.transform.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X);
		
		// Move the Fixture Challenge header logo and text off screen
		headerLogo.position = TweenHelper.getTargetPosition (headerLogo.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X);
		headerText.position = TweenHelper.getTargetPosition (headerText.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X);
		
		// Move fixtures panel off-screen
		fixtureBox.position = TweenHelper.getTargetPosition (fixtureBox.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X);
		
		// Move table panel off-screen
		tableBox.position = TweenHelper.getTargetPosition (tableBox.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X);
		
		// Move merch box off-screen
		merchBox.position = TweenHelper.getTargetPosition (merchBox.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X);
		
		flow.insert (0f, createPosTween (detailsBox, detailsBoxPos));
		flow.insert (0.6f, createPosTween (fixtureBox, fixtureBoxPos));
		flow.insert (0.3f, createPosTween (tableBox, tableBoxPos));
		flow.insert (0.2f, createPosTween (merchBox, merchBoxPos));
		
		// Bring the Fixture Challenge header logo and text across
		flow.insert (0f, createPosTween (headerLogo, headerLogoPos));
		flow.insert (0f, createPosTween (headerText, headerTextPos));
		
		flow.play ();
		while (flow.state != GoTweenState.Complete) {
			yield return null;
		}

		flow.destroy ();

		tweening = false;
		showingAbout = false;

		yield return null;
		Resources.UnloadUnusedAssets ();
	}

	/// <summary>
	/// Slides panels off-screen. In about mode the details box stays put and the about panel is
	/// snapped right and slid into its captured spot at 0.5s, so "out" here also brings the about
	/// panel in. Either the fixture box or the new-merch box leaves, depending on which is showing.
	/// </summary>
	public override IEnumerator tweenOut ()
	{
		tweening = true;
		
		GoTweenFlow flow = new GoTweenFlow ();

		if (!showingAbout) {
			flow.insert (0.0f, createPosTween (detailsBox, TweenHelper.getTargetPosition (detailsBox.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X)));
		} else {
			aboutPanel.transform.position = TweenHelper.getTargetPosition (aboutPanel.transform.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X);
			flow.insert (0.5f, createPosTween (aboutPanel.transform, aboutPanelPos));
		}

		if (!showingNewMerchBox) {
			flow.insert (0.4f, createPosTween (fixtureBox, TweenHelper.getTargetPosition (fixtureBox.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X)));
		} else {
			flow.insert (0.4f, createPosTween (newMerchBox, TweenHelper.getTargetPosition (newMerchBox.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X)));
		}
		
		flow.insert (0.3f, createPosTween (tableBox, TweenHelper.getTargetPosition (tableBox.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X)));
		flow.insert (0.1f, createPosTween (merchBox, TweenHelper.getTargetPosition (merchBox.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X)));
		
		flow.play ();
		while (flow.state != GoTweenState.Complete) {
			yield return null;
		}
		flow.destroy ();
		
		tweening = false;
	}
	
	/// <summary>
	/// Mirrors tweenOut and also slides the header logo right and the header text left for the move
	/// back to the main screen.
	/// </summary>
	public IEnumerator tweenOutToMain()
	{
		tweening = true;
		
		GoTweenFlow flow = new GoTweenFlow ();
		
		if (!showingAbout) {
			flow.insert (0.0f, createPosTween (detailsBox, TweenHelper.getTargetPosition (detailsBox.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X)));
		} else {
			aboutPanel.transform.position = TweenHelper.getTargetPosition (aboutPanel.transform.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X);
			flow.insert (0.5f, createPosTween (aboutPanel.transform, aboutPanelPos));
		}
		
		flow.insert (0f, createPosTween (headerLogo, TweenHelper.getTargetPosition (headerLogo.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X)));
		flow.insert (0f, createPosTween (headerText, TweenHelper.getTargetPosition (headerText.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X)));
		
		
		if (!showingNewMerchBox) {
			flow.insert (0.4f, createPosTween (fixtureBox, TweenHelper.getTargetPosition (fixtureBox.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X)));
		} else {
			flow.insert (0.4f, createPosTween (newMerchBox, TweenHelper.getTargetPosition (newMerchBox.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X)));
		}
		
		flow.insert (0.3f, createPosTween (tableBox, TweenHelper.getTargetPosition (tableBox.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X)));
		flow.insert (0.1f, createPosTween (merchBox, TweenHelper.getTargetPosition (merchBox.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X)));
		
		flow.play ();
		while (flow.state != GoTweenState.Complete) {
			yield return null;
		}
		flow.destroy ();
		
		tweening = false;
	}
	
	/// <summary>
	/// Stores the new key as the displayed item first, so fillMerchandiseBox picks it next time
	/// even if this sequence is cut short. It then waits for the results bar to stop and for any
	/// running tween to finish before taking the tweening flag itself.
	/// </summary>
	IEnumerator showNewMerchandiseCR (string newItem)
	{
		SettingsStore.storeSetting(SettingsIds.fcMerchandiseDisplay, newItem);
		dontMove = true;
		while (resultsToDateBar.isMoving()) {
			yield return new WaitForSeconds (0.1f);
		}
		if (!showingNewMerchBox) {
			MerchandiseItem thisNewMerchItem = MerchandiseManager.instance.createMerchItemForKey(newItem);
			if (thisNewMerchItem != null)
			{
				thisNewMerchItem.init(playerFanTeam, true, newItem, null, true, true);
				thisNewMerchItem.transform.parent = newMerchFloater.transform;
				// The item waits in the floater at z -100 while the box slides in and the clip
				// plays.
				thisNewMerchItem.transform.localPosition = new Vector3(0.0f, 0.0f, -100.0f);
				float spriteScaling = thisNewMerchItem.popupScaling;
				thisNewMerchItem.transform.localScale = new Vector3(spriteScaling, spriteScaling, 1.0f);
				thisNewMerchItem.transform.localRotation = thisNewMerchItem.popupRotation;
			}
			
			while (tweening) {
				yield return new WaitForSeconds (0.1f);
			}
			
			tweening = true;
			GoTweenFlow flow = new GoTweenFlow ();
			flow.insert (0.1f, createPosTween (fixtureBox, TweenHelper.getTargetPosition (fixtureBox.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X)));
			flow.play ();
			while (flow.state != GoTweenState.Complete) {
				yield return null;
			}
			flow.destroy ();
			
			flow = new GoTweenFlow ();
			
			flow.insert (0.1f, createPosTween (newMerchBox, newMerchBoxPos));
			flow.play ();
			while (flow.state != GoTweenState.Complete) {
				yield return null;
			}
			flow.destroy ();
			
			showingNewMerchBox = true;

			yield return new WaitForSeconds (0.1f);
			if (thisNewMerchItem != null)
			{
				newMerchAnim[newMerchAnimName].normalizedTime = 0.0f;
				newMerchAnim[newMerchAnimName].speed = 0.6f;
				newMerchAnim.Play();
				while (newMerchAnim.isPlaying) {
				    yield return new WaitForSeconds (0.1f);
				}
				if (newMerchItem != null)
				{
					newMerchItem.gameObject.SetActive(false);
					Destroy(newMerchItem.gameObject);
				}
				
				// Setting Transform.parent keeps the world position, so the item starts from where
				// it floated and glides into its slot in merchBox.
				thisNewMerchItem.transform.parent = merchBox.transform;
				thisNewMerchItem.transform.localRotation = thisNewMerchItem.popupRotation;
				// At 2000 units per second and 60 frames per second, each frame moves about 33
				// units, so a gap of 500 units closes in about 15 frames; the loop stops within
				// 0.1 units.
				float moveSpeed = 2000.0f;
				float proximityThreshold = 0.1f;
				while (Vector3.Distance(thisNewMerchItem.transform.localPosition, thisNewMerchItem.popupPosition) > proximityThreshold)
				{
					thisNewMerchItem.transform.localPosition = Vector3.MoveTowards(thisNewMerchItem.transform.localPosition, thisNewMerchItem.popupPosition, moveSpeed * Time.deltaTime);
					yield return null;
				}
				newMerchItem = thisNewMerchItem;
			}
			yield return new WaitForSeconds (0.1f);
			flow = new GoTweenFlow ();
			
			// The panels then reverse: the new-merch box slides out right and the fixture box
			// returns.
			flow.insert (0.1f, createPosTween (newMerchBox, TweenHelper.getTargetPosition (newMerchBox.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X)));
			flow.play ();
			while (flow.state != GoTweenState.Complete) {
				yield return null;
			}
			flow.destroy ();
			flow = new GoTweenFlow ();
			
			flow.insert (0.1f, createPosTween (fixtureBox, fixtureBoxPos));
			flow.play ();
			while (flow.state != GoTweenState.Complete) {
				yield return null;
			}
			flow.destroy ();
			
			tweening = false;
			showingNewMerchBox = false;
		}
		
		dontMove = false;
		
		yield return null;
	}

	void tweenInFromAbout () {
		StartCoroutine (tweenIn ());
	}

	/// <summary>
	/// In about mode the scroll is reset to the first page's position before the panels return;
	/// otherwise the screen exits to the main menu.
	/// </summary>
	void onBackButtonClicked () {

		if (!tweening && !dontMove) {

			if (showingAbout) {
				aboutScroll.scrollToInstantly(s_aboutPanelWidth, aboutScroll.transform.position.y);
				tweenInFromAbout();

			} else {
				StartCoroutine (backToMainCR ());
			}
		}
	}

	/// <summary>
	/// The exit flag is set at once, so server replies that arrive while this waits for tweens are
	/// already ignored.
	/// </summary>
	IEnumerator backToMainCR () {
		m_exitingScreen = true;
		
		while (tweening || dontMove){
			yield return new WaitForSeconds(0.1f);
		}
		yield return StartCoroutine (App.instance.tweenBackFromFanChallenge());

	}
	
	void onAboutButtonClicked () {

		if (!tweening && !dontMove) {
			StartCoroutine (onAboutButtonClickedCR ());
		}
	}
	
	/// <summary>
	/// Page text is shown before tweenOut so it is visible while the about panel slides in.
	/// </summary>
	IEnumerator onAboutButtonClickedCR () {
		showingAbout = true;
		aboutPanel.gameObject.SetActive (true);
		SetAboutPagesActive(true);
		yield return StartCoroutine (tweenOut ());
	}
	
	void onPlayButtonClicked () {
		if (!tweening && !dontMove) {
			StartCoroutine (onPlayButtonClickedCR ());
		}
	}
	
	IEnumerator onPlayButtonClickedCR () {
		yield return StartCoroutine(App.instance.showFanChallengePreMatchMenu());
	}
	
	void onTableButtonClicked () {
		if (!tweening && !dontMove) {
			// The handler removes itself so repeated taps cannot start the table menu twice;
			// OnEnable adds it again.
			tableButton.click -= onTableButtonClicked;
			StartCoroutine (onTableButtonClickedCR ());
		}
	}
	
	public IEnumerator onTableButtonClickedCR () {
		yield return StartCoroutine(App.instance.showFanChallengeLeagueTablesMenu ());
	}
	
	void onMerchButtonClicked () {
		if (!tweening && !dontMove) {
			StartCoroutine (onMerchButtonClickedCR ());
		}
	}
	
	IEnumerator onMerchButtonClickedCR () {
		yield return StartCoroutine (App.instance.showMerchandiseMenu ());
	}
	
	/// <summary>
	/// newMerchItem is destroyed explicitly before base cleanup.
	/// </summary>
	protected override void OnDestroy ()
	{
		if (newMerchItem != null)
		{
			Destroy(newMerchItem.gameObject);
		}
		base.OnDestroy ();
	}
	
	public void OnEnable()
	{
		tableButton.click += onTableButtonClicked;
	}
	
	void onRankButtonClick()
	{
		if (!tweening && !dontMove) {
			StartCoroutine (onRankButtonClickedCR ());
		}
	}
	
	public IEnumerator onRankButtonClickedCR ()
	{
		yield return StartCoroutine(App.instance.showFanChallengeFanRankMenu ());
	}

	//ABOUT SCROLL/////////////////////////////////////////////////////////////////////////////////////
	public void initAboutScroll () {

		// Work out bounds
		int numAboutPages = aboutPages.Length;
		// With three pages the scroll rect starts at x -1046 and y -583.5 and is 3138 wide and
		// 1167 high; the unlocked area spans the screen width.
		float areaWidth = numAboutPages * s_aboutPanelWidth;
		float areaHeight = s_aboutPanelHeight;
		Rect scrollArea = new Rect(-s_aboutPanelWidth, -0.5f * s_aboutPanelHeight, areaWidth, areaHeight);
		Rect unlockedArea = new Rect(-0.5f * Dimensions.screenWidth, - s_aboutPanelHeight / 2, Dimensions.screenWidth, s_aboutPanelHeight);
		aboutScroll.init (aboutScroll.gameObject, scrollArea, unlockedArea);
			
		// Set text for each page
		for (int i = 0; i < numAboutPages; i++) {

			CCText title = aboutPages[i].transform.FindChild("Title").gameObject.GetComponent<CCText>();
			CCText body = aboutPages[i].transform.FindChild("Body").gameObject.GetComponent<CCText>();

			// Keys are indexed by page, as "fcAboutTitle0"; an empty result logs a warning, and
			// the text is hidden until the about panel opens.
			title.Text = StringsStore.retrieve ("fcAboutTitle" + i);
			if (title.Text.Length == 0) {
				Debug.LogWarning("Can't find 'fcAboutTitle" + i + "'");
			}
			body.Text = StringsStore.retrieve ("fcAboutBody" + i);
			if (body.Text.Length == 0) {
				Debug.LogWarning("Can't find 'fcAboutBody" + i + "'");
			}

			title.gameObject.SetActive(false);
			body.gameObject.SetActive(false);

		}

		// Starts the scroll at the same offset the back button restores.
		aboutScroll.scrollToInstantly (s_aboutPanelWidth, aboutScroll.transform.position.y);
	}

	/// <summary>
	/// Finds each page's "Title" and "Body" children by name on every call and shows or hides them
	/// together.
	/// </summary>
	void SetAboutPagesActive (bool b) {
		int numAboutPages = aboutPages.Length;
		
		// Set text for each page
		for (int i = 0; i < numAboutPages; i++) {
			
			CCText title = aboutPages[i].transform.FindChild("Title").gameObject.GetComponent<CCText>();
			CCText body = aboutPages[i].transform.FindChild("Body").gameObject.GetComponent<CCText>();
			
			title.gameObject.SetActive(b);
			body.gameObject.SetActive(b);
			
		}
	}
	
	/// <summary>
	/// Creates one dot per about page under pageDotHolder, selects only the first, and centres the
	/// group by shifting the holder.
	/// </summary>
	void createAboutPageDots() {
		int numAboutPages = aboutPages.Length;
		pageDots = new SwipeScreenDot[numAboutPages];
		
		for (int i = 0; i < numAboutPages; i++) {
			// Create dot prefabs and position on menus
			SwipeScreenDot spDot = (SwipeScreenDot)Instantiate(swipeScreenDot, transform.position, Quaternion.identity);
			spDot.transform.parent = pageDotHolder;
			spDot.transform.localPosition = new Vector3(DOT_SPACING * i, 0, 0);
			if (i == 0) {
				spDot.select(true);
			} else {
				spDot.select(false);
			}
			
			// Add to approp array
			pageDots[i] = spDot;
		}
		
		// Centre dot grouping in screen by moving group
		pageDotHolder.transform.localPosition = new Vector3(-0.5f * (numAboutPages - 1) * DOT_SPACING, pageDotHolder.transform.localPosition.y, pageDotHolder.transform.localPosition.z);
	}
	
	/// <summary>
	/// Selects only the dot at dotId and records it as the current page. An id outside 0 to n-1
	/// deselects every dot and leaves currentAboutPage unchanged.
	/// </summary>
	void ActivateAboutPageDot(int dotId)
	{
		int numDots = aboutPages.Length;
		for (int i = 0; i < numDots; i++)
		{
			if (i == dotId)
			{
				pageDots[i].select(true);
				currentAboutPage = i;
			}
			else
			{
				pageDots[i].select(false);
			}
		}
	}

	/// <summary>
	/// Goes through onAboutButtonClicked, so the same tweening and dontMove checks apply.
	/// </summary>
	public void OnClockButtonPressed ()
	{
		onAboutButtonClicked ();
	}
}
