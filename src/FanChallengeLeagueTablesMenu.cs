/*
 * A menu that shows the player's fan challenge team in one of several views: this week's league,
 * last week's league, the champions list, and the fixtures behind either week. Each view change
 * goes through loadDefaultTable, which records the view and calls retrieveScoreData. That method
 * starts one server request on a fresh GarteNoLogin and clears the league table. The matching
 * complete handler fills the league or fixture table and sets which buttons show, while failures
 * show a single warning overlay. The share buttons build a message from stored templates for the
 * current view.
 */
using System.Collections;
using System.Globalization;
using UnityEngine;

public class FanChallengeLeagueTablesMenu : Menu
{

	public Transform listTL;
	public GameObject loadingIcon;

	/// <summary>
	/// Which of the week, champions, fixtures and league buttons are visible depends on the view;
	/// the click handlers below and the complete handlers switch them.
	/// </summary>
	public Button lastWeekButton, thisWeekButton,championsButton,fixturesButton, leagueButton, twitterButton, facebookButton;

	private CountDownToAction countDown;
	/// <summary>
	/// Only one overlay exists at a time: both places that show one create it only when this is
	/// null. The OK click handler and OnDisable destroy it and set this back to null.
	/// </summary>
	private WarningOkOverlay warningOverlay;

	public FanChallengeTable leagueTable;
	public FanChallengeFixtureTable fixtureTable;
	public GameObject tableBox;
	public Transform championsTwitterPos, championsFacebookPos;
	public CCText divisionTitle;
	public TextMesh tableTitle;

	/// <summary>
	/// fixturesPrevious is last week's fixtures and has no button of its own. It is reached by
	/// opening fixtures while last week's table is shown.
	/// </summary>
	public enum FanChallengeLeagueTable
	{
		thisWeek,
		lastWeek,
		champions,
		fixtures,
		fixturesPrevious
	}

	/// <summary>
	/// Destroys any open warning overlay so that it does not stay on screen after the menu is gone.
	/// </summary>
	public void OnDisable () {
		if(warningOverlay!=null) {
			Destroy(warningOverlay.gameObject);
			warningOverlay = null;
		}
	}

	/// <summary>
	/// Local positions of the share buttons for the two layouts: the league tables use their own
	/// starting spots, and the champions list uses the two marker transforms.
	/// </summary>
	private Vector3 twitterPosTables;
	private Vector3 facebookPosTables;
	private Vector3 twitterPosChampions;
	private Vector3 facebookPosChampions;


	private GarteNoLogin garteNoLogin;
	/// <summary>
	/// Set by the league and champions complete handlers. When true, the back button returns to
	/// this week's table instead of leaving the menu.
	/// </summary>
	private bool isChampionsScreen;
	// The player's team's position in the table the fixtures were opened from, which loading them
	// clears; last week's fixtures share it.
	private int fixturesTeamPosition;

	// remember positions
	private Vector3 championsButtonPos;
	/// <summary>
	/// World positions captured in Awake, before tweenIn moves these objects off screen; tweenIn
	/// tweens them back to these spots.
	/// </summary>
	private Vector3 lastWeekPos, tableBoxPos;

	/// <summary>
	/// Captures every position before base.Awake runs. These stored values are later the tween
	/// targets and the share-button layouts.
	/// </summary>
	protected override void Awake() {
		championsButtonPos = championsButton.transform.position;
		lastWeekPos = lastWeekButton.transform.position;
		tableBoxPos = tableBox.transform.position;

		twitterPosTables = twitterButton.transform.localPosition;
		facebookPosTables = facebookButton.transform.localPosition;
		twitterPosChampions = championsTwitterPos.localPosition;
		facebookPosChampions = championsFacebookPos.localPosition;

		isChampionsScreen = false;

		base.Awake();
	}
	
	/// <summary>
	/// Wires the button handlers and requests this week's table. The this-week and league buttons
	/// start hidden because this week is the default view and no fixtures are loaded.
	/// </summary>
	public override void init() {
		
		App.instance.SetMenuBackgroundForTeam(null);
		base.init();

		leagueButton.gameObject.SetActive(false);

		backButton.click += onBackButtonClicked;
		lastWeekButton.click += onLastWeekButtonClicked;
		thisWeekButton.click += onThisWeekButtonClicked;
		championsButton.click+= onChampionsButtonClicked;
		fixturesButton.click += onFixturesButtonClicked;
		leagueButton.click += onLeagueButtonClicked;

		thisWeekButton.gameObject.SetActive(false);
		loadDefaultTable(FanChallengeLeagueTable.thisWeek);

		facebookButton.click+=onFacebookButtonClicked;
		twitterButton.click+=onTwitterButtonClicked;


	}

	/// <summary>
	/// The view last requested, set before its response arrives. The share buttons, fixtures button
	/// and league button all branch on it.
	/// </summary>
	private FanChallengeLeagueTable _currentTable;
	private HighScoreList currHighScoreList;


	/// <summary>
	/// Every view change goes through here, so _currentTable always names the view whose request is
	/// in flight or last finished.
	/// </summary>
	public void loadDefaultTable(FanChallengeLeagueTable defaultTable)  {
		_currentTable = defaultTable;
		retrieveScoreData();
	}

	/// <summary>
	/// Sets the title, starts the request for _currentTable and clears the league table. The
	/// complete and failed handlers for that request do the rest.
	/// </summary>
	public void retrieveScoreData()  { 

		loadingIcon.SetActive(true);

		int teamId = SettingsStore.retrieveSetting<int>(SettingsIds.fcTeamId);

		// A new login object is made for every request. The older request's handlers are taken off
		// its object first, so a late response to it neither updates the table nor removes the new
		// request's handlers.
		if(garteNoLogin!=null)  {
			garteNoLogin.retrieveFanChallengeTeamLeagueComplete -= onRetrieveFanChallengeTeamLeagueComplete;
			garteNoLogin.retrieveFanChallengeTeamLeagueFailed -= onRetrieveFanChallengeTeamLeagueFailed;
			garteNoLogin.retrieveFanChallengeChampionsComplete -= onRetrieveFanChallengeChampionsComplete;
			garteNoLogin.retrieveFanChallengeChampionsFailed -= onRetrieveFanChallengeChampionsFailed;
			garteNoLogin.retrieveFanChallengeFixturesComplete -= onRetrieveFanChallengeFixturesComplete;
			garteNoLogin.retrieveFanChallengeFixturesFailed -= onRetrieveFanChallengeFixturesFailed;
		}
		garteNoLogin = new GarteNoLogin();

		switch(_currentTable)  {
			case FanChallengeLeagueTable.thisWeek:
				tableTitle.text = StringsStore.retrieve("thisWeek");
				break;
			case FanChallengeLeagueTable.lastWeek:
				tableTitle.text = StringsStore.retrieve("lastWeek");
				break;
			case FanChallengeLeagueTable.champions:
				tableTitle.text = StringsStore.retrieve("fcChampions");
				break;
			case FanChallengeLeagueTable.fixtures:
				tableTitle.text = StringsStore.retrieve("fcFixtures");
				break;
			// fixturesPrevious ends up here, so last week's fixtures show an empty title.
			default:
				tableTitle.text = string.Empty;
				break;
		}

		if((_currentTable == FanChallengeLeagueTable.thisWeek) || (_currentTable == FanChallengeLeagueTable.lastWeek))  {
			// Both weeks use the same call and handlers; the enum value tells the server which
			// week to return.
			garteNoLogin.retrieveFanChallengeTeamLeague(teamId,_currentTable);

			garteNoLogin.retrieveFanChallengeTeamLeagueComplete += onRetrieveFanChallengeTeamLeagueComplete;
			garteNoLogin.retrieveFanChallengeTeamLeagueFailed += onRetrieveFanChallengeTeamLeagueFailed;
		}
		else if(_currentTable == FanChallengeLeagueTable.champions)  {

			garteNoLogin.retrieveFanChallengeChampions();

			garteNoLogin.retrieveFanChallengeChampionsComplete += onRetrieveFanChallengeChampionsComplete;
			garteNoLogin.retrieveFanChallengeChampionsFailed += onRetrieveFanChallengeChampionsFailed;
		}
		else if((_currentTable == FanChallengeLeagueTable.fixtures) || (_currentTable == FanChallengeLeagueTable.fixturesPrevious))  {

			// True only for last week's fixtures; this week's fixtures pass false.
			bool previousFixtures = (_currentTable == FanChallengeLeagueTable.fixturesPrevious)?true:false;
			garteNoLogin.retrieveFanChallengeFixtures(teamId,previousFixtures);

			garteNoLogin.retrieveFanChallengeFixturesComplete += onRetrieveFanChallengeFixturesComplete;
			garteNoLogin.retrieveFanChallengeFixturesFailed += onRetrieveFanChallengeFixturesFailed;

		}


		// Runs for every view, fixtures included, so the league rows are gone before any response.
		// That is why the team position is saved before fixtures load.
		leagueTable.clear();
	}

	/// <summary>
	/// Fills the league table and restores the tables layout: share buttons at their table spots,
	/// fixtures button shown, league button hidden. The division name shown here is also used later
	/// in shared messages.
	/// </summary>
	private void onRetrieveFanChallengeTeamLeagueComplete(FanChallengePlayerLeagueData fanChallengePlayerLeagueData)  {
		garteNoLogin.retrieveFanChallengeTeamLeagueComplete -= onRetrieveFanChallengeTeamLeagueComplete;
		garteNoLogin.retrieveFanChallengeTeamLeagueFailed -= onRetrieveFanChallengeTeamLeagueFailed;

		loadingIcon.SetActive(false);
		divisionTitle.Text = fanChallengePlayerLeagueData.name;
		leagueTable.init(fanChallengePlayerLeagueData.table,fanChallengePlayerLeagueData.canBeRelegated);

		twitterButton.transform.localPosition = twitterPosTables;
		facebookButton.transform.localPosition = facebookPosTables;
		isChampionsScreen = false;
		fixturesButton.gameObject.SetActive(true);
		leagueButton.gameObject.SetActive(false);
	}

	/// <summary>
	/// On failure the handlers are removed and the error is shown. The table stays cleared.
	/// </summary>
	private void onRetrieveFanChallengeTeamLeagueFailed(string error)  {
		garteNoLogin.retrieveFanChallengeTeamLeagueComplete -= onRetrieveFanChallengeTeamLeagueComplete;
		garteNoLogin.retrieveFanChallengeTeamLeagueFailed -= onRetrieveFanChallengeTeamLeagueFailed;
		showRequestFailed(error);
	}


	/// <summary>
	/// Fills the same league table with the champions list and moves the share buttons to the
	/// champions markers. Fixtures and league are both hidden, so back is the way out of this view.
	/// </summary>
	private void onRetrieveFanChallengeChampionsComplete(FanChallengeChampionTeam[] championTeams)  {
		garteNoLogin.retrieveFanChallengeChampionsComplete -= onRetrieveFanChallengeChampionsComplete;
		garteNoLogin.retrieveFanChallengeChampionsFailed -= onRetrieveFanChallengeChampionsFailed;

		loadingIcon.SetActive(false);

		divisionTitle.Text = StringsStore.retrieve("fcChampions");
		leagueTable.initChampions(championTeams);

		twitterButton.transform.localPosition = twitterPosChampions;
		facebookButton.transform.localPosition = facebookPosChampions;
		isChampionsScreen = true;
		fixturesButton.gameObject.SetActive(false);
		leagueButton.gameObject.SetActive(false);

	}
	
	private void onRetrieveFanChallengeChampionsFailed(string error)  {
		garteNoLogin.retrieveFanChallengeChampionsComplete -= onRetrieveFanChallengeChampionsComplete;
		garteNoLogin.retrieveFanChallengeChampionsFailed -= onRetrieveFanChallengeChampionsFailed;
		showRequestFailed(error);
	}

	/// <summary>
	/// Leaves the division title and share-button layout as they were. A share from last week's
	/// fixtures therefore still uses last week's division name. The league button is shown so the
	/// player can go back to the week the fixtures came from.
	/// </summary>
	private void onRetrieveFanChallengeFixturesComplete(FanChallengeFixtureData[] fixtureData)  {
		garteNoLogin.retrieveFanChallengeFixturesComplete -= onRetrieveFanChallengeFixturesComplete;
		garteNoLogin.retrieveFanChallengeFixturesFailed -= onRetrieveFanChallengeFixturesFailed;
		loadingIcon.SetActive(false);
		fixtureTable.init(fixtureData);

		fixturesButton.gameObject.SetActive(false);
		leagueButton.gameObject.SetActive(true);
	}

	private void onRetrieveFanChallengeFixturesFailed(string error)  {
		garteNoLogin.retrieveFanChallengeFixturesComplete -= onRetrieveFanChallengeFixturesComplete;
		garteNoLogin.retrieveFanChallengeFixturesFailed -= onRetrieveFanChallengeFixturesFailed;
		showRequestFailed(error);
	}

	/// <summary>
	/// Stops the loading icon and tells the player why the request failed, in the text stored for
	/// the error when there is one.
	/// </summary>
	private void showRequestFailed(string error)  {
		// The loading icon is hidden even when an overlay is already open. In that case the new
		// error is not shown.
		loadingIcon.SetActive(false);
		if(warningOverlay==null)  {
			string message = StringsStore.retrieve(error);
			warningOverlay = MenuManager.instance.instantiateWarningOkOverlay();
			// If the error string has no stored text (retrieve returns empty), the raw error is
			// shown instead.
			warningOverlay.init(message.Length>0 ? message : error);
			warningOverlay.onOkButtonClicked += warningOkButtonClicked;
		}
	}
	
	/// <summary>
	/// Last week offers a way back to this week, with no champions or further last-week button.
	/// </summary>
	private void onLastWeekButtonClicked() {
		championsButton.gameObject.SetActive(false);
		lastWeekButton.gameObject.SetActive(false);
		thisWeekButton.gameObject.SetActive(true);
		loadDefaultTable(FanChallengeLeagueTable.lastWeek);
		
	}
	
	private void onThisWeekButtonClicked() {
		championsButton.gameObject.SetActive(true);
		lastWeekButton.gameObject.SetActive(true);
		thisWeekButton.gameObject.SetActive(false);
		loadDefaultTable(FanChallengeLeagueTable.thisWeek);
	}

	/// <summary>
	/// All three week buttons are hidden here; the champions complete handler also hides fixtures
	/// and league.
	/// </summary>
	private void onChampionsButtonClicked() {
		championsButton.gameObject.SetActive(false);
		lastWeekButton.gameObject.SetActive(false);
		thisWeekButton.gameObject.SetActive(false);
		loadDefaultTable(FanChallengeLeagueTable.champions);
	}

	private void onFixturesButtonClicked() {
		championsButton.gameObject.SetActive(false);
		lastWeekButton.gameObject.SetActive(false);
		thisWeekButton.gameObject.SetActive(false);
		// Read before loadDefaultTable clears the table, so the share buttons can still report the
		// position while fixtures are shown.
		fixturesTeamPosition = leagueTable.findPlayerTeamPosition();

		// Fixtures follow the week being viewed: last week opens fixturesPrevious, and any other
		// view opens this week's fixtures.
		if(_currentTable == FanChallengeLeagueTable.lastWeek)
			loadDefaultTable(FanChallengeLeagueTable.fixturesPrevious);
		else
			loadDefaultTable(FanChallengeLeagueTable.fixtures);
	}

	/// <summary>
	/// Removes the fixture rows, then returns to the week they were opened from: this week for
	/// fixtures, and last week for anything else (fixturesPrevious).
	/// </summary>
	private void onLeagueButtonClicked() {
		fixtureTable.removeFixtures();
		if(_currentTable == FanChallengeLeagueTable.fixtures)
			onThisWeekButtonClicked();
		else
			onLastWeekButtonClicked();
	}

	private void onBackButtonClicked() {
		if(isChampionsScreen)
			onThisWeekButtonClicked();
		else
			App.instance.tweenBack();
	}

	/// <summary>
	/// The week buttons and table box are first placed off screen along x only, then tweened back
	/// to the positions stored in Awake. Start times are staggered: last week at 0, table box at
	/// 0.05 and champions at 0.1. The coroutine ends only when the flow completes, and tweening
	/// stays true until then.
	/// </summary>
	public override IEnumerator tweenIn() {
		App.instance.showBanner();
		tweening = true;

		// move everything off screen before tweening in
	
		lastWeekButton.transform.position = TweenHelper.getTargetPosition(lastWeekButton.transform.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X);
		championsButton.transform.position = TweenHelper.getTargetPosition(championsButton.transform.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X);
		tableBox.transform.position = TweenHelper.getTargetPosition(tableBox.transform.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X);
		

		
		// flow
		GoTweenFlow flow = new GoTweenFlow();
		flow.insert(0, createPosTween(lastWeekButton.transform, lastWeekPos));
		
		flow.insert(0.1f, createPosTween(championsButton.transform, championsButtonPos));
		
		flow.insert(0.05f, createPosTween(tableBox.transform, tableBoxPos));

		
		flow.play();
		
		while (flow.state != GoTweenState.Complete)
			yield return null;
		flow.destroy();
		
		tweening = false;

	}

	/// <summary>
	/// Mirror of tweenIn, except the table box leaves to the right instead of the left. The targets
	/// are computed from current positions, so this works from wherever the objects are.
	/// </summary>
	public override IEnumerator tweenOut() {
		tweening = true;
		
		// flow
		GoTweenFlow flow = new GoTweenFlow();
		flow.insert(0, createPosTween(lastWeekButton.transform, TweenHelper.getTargetPosition(lastWeekButton.transform.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X)));
		

		flow.insert(0.05f, createPosTween(championsButton.transform, TweenHelper.getTargetPosition(championsButton.transform.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X)));
		
	
		flow.insert(0.1f, createPosTween(tableBox.transform, TweenHelper.getTargetPosition(tableBox.transform.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X)));

		
		flow.play();
		
		while (flow.state != GoTweenState.Complete)
			yield return null;
		flow.destroy();
		
		tweening = false;
		
	}


	/// <summary>
	/// Builds the share text from the current view. The team name is lower-cased and then
	/// title-cased with the current culture, e.g. "RED LIONS" becomes "Red Lions". Nothing is
	/// posted when the player's team is not found in the loaded table, or for last week's fixtures
	/// in the table they were opened from (position -1).
	/// </summary>
	public void onFacebookButtonClicked()  {
		bool noErrors = true;
		
		string teamName = SettingsStore.retrieveSetting<string>(SettingsIds.fcPlayerTeam);
		teamName = CultureInfo.CurrentCulture.TextInfo.ToLower(teamName);
		teamName = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(teamName);

		string messageText = string.Empty;
		// The fixtures message has no position check, so it is always posted. If the fixture text
		// is empty, only the template is sent.
		if(_currentTable == FanChallengeLeagueTable.fixtures)
		{
			messageText = StringsStore.retrieve("bragFCfixturesfb");
			string fixtures = fixtureTable.getFixturesForSocialMessage();
			if(fixtures.Length>0)
				messageText+=" " + fixtures;
		}
		else if((_currentTable == FanChallengeLeagueTable.fixturesPrevious) || (_currentTable == FanChallengeLeagueTable.lastWeek))
		{
			messageText = StringsStore.retrieve("bragFClastweekfb");
			// fixturesPrevious uses the position saved when fixtures were opened, because the
			// league table was cleared on load. Last week reads the position from the table on
			// screen.
			int teamPosition = (_currentTable == FanChallengeLeagueTable.fixturesPrevious) ? fixturesTeamPosition : leagueTable.findPlayerTeamPosition();
			if(teamPosition!=-1)
			{
				// Every "#position" becomes the number, e.g. position 3 gives "3". "#division"
				// becomes the division title on screen.
				messageText = messageText.Replace("#position",teamPosition.ToString());
				messageText = messageText.Replace("#division",divisionTitle.Text);
			}
			else noErrors = false;
		}
		else
		{
			messageText = StringsStore.retrieve("bragFCthisweekfb");
			int teamPosition = leagueTable.findPlayerTeamPosition();
			if(teamPosition!=-1)
			{
				messageText = messageText.Replace("#position",teamPosition.ToString());
				messageText = messageText.Replace("#division",divisionTitle.Text);
			}
			else noErrors = false;
		}

		// Done in every branch, so the team name appears even in fixture messages.
		messageText = messageText.Replace("[TEAM NAME]",teamName);

		if(noErrors)
		{
			FacebookManager.instance.postMessage(messageText,null);
		}
	
	}

	/// <summary>
	/// Builds the same text as the Facebook handler from the same template keys, then posts to
	/// Twitter. The only difference is the countdown started before posting.
	/// </summary>
	public void onTwitterButtonClicked()  {
		bool noErrors = true;
		
		string teamName = SettingsStore.retrieveSetting<string>(SettingsIds.fcPlayerTeam);
		teamName = CultureInfo.CurrentCulture.TextInfo.ToLower(teamName);
		teamName = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(teamName);
		
		string messageText = string.Empty;
		if(_currentTable == FanChallengeLeagueTable.fixtures)
		{
			messageText = StringsStore.retrieve("bragFCfixturesfb");
			string fixtures = fixtureTable.getFixturesForSocialMessage();
			if(fixtures.Length>0)
				messageText+=" " + fixtures;
		}
		else if((_currentTable == FanChallengeLeagueTable.fixturesPrevious) || (_currentTable == FanChallengeLeagueTable.lastWeek))
		{
			messageText = StringsStore.retrieve("bragFClastweekfb");
			int teamPosition = (_currentTable == FanChallengeLeagueTable.fixturesPrevious) ? fixturesTeamPosition : leagueTable.findPlayerTeamPosition();
			if(teamPosition!=-1)
			{
				messageText = messageText.Replace("#position",teamPosition.ToString());
				messageText = messageText.Replace("#division",divisionTitle.Text);
			}
			else noErrors = false;
		}
		else
		{
			messageText = StringsStore.retrieve("bragFCthisweekfb");
			int teamPosition = leagueTable.findPlayerTeamPosition();
			if(teamPosition!=-1)
			{
				messageText = messageText.Replace("#position",teamPosition.ToString());
				messageText = messageText.Replace("#division",divisionTitle.Text);
			}
			else noErrors = false;
		}

		messageText = messageText.Replace("[TEAM NAME]",teamName);
		
		if(noErrors)
		{
			// A countdown is only created when none exists. When it completes it shows the Twitter
			// warning, unless OnApplicationPause removed its handler first.
			if(countDown==null)
			{
				const float time = 2f;
				countDown = CountDownToAction.createCountdown(time);
				countDown.onComplete += showWarningOnNoTwitter;
			}
			TwitterManager.postMessage(messageText);
		}
	}

	/// <summary>
	/// Unhooks itself so it runs only once for a countdown. It does not replace an overlay that is
	/// already open.
	/// </summary>
	private void showWarningOnNoTwitter() {

		if(countDown!=null)
			countDown.onComplete -= showWarningOnNoTwitter;

		if(warningOverlay==null)  {
			warningOverlay = MenuManager.instance.instantiateWarningOkOverlay();
			warningOverlay.init(StringsStore.retrieve("bragTwitterNotInstalled"));
			warningOverlay.onOkButtonClicked += warningOkButtonClicked;
		}	
	}

	/// <summary>
	/// Setting the field to null lets the next failure or Twitter warning open a fresh overlay.
	/// </summary>
	private void warningOkButtonClicked()  {
		warningOverlay.onOkButtonClicked -= warningOkButtonClicked;
		Destroy(warningOverlay.gameObject);
		warningOverlay = null;
	}

	/// <summary>
	/// justPaused is not checked, so both pausing and resuming unhook the countdown's warning
	/// handler. After that the countdown already started no longer shows the warning.
	/// </summary>
	private void OnApplicationPause(bool justPaused)
	{
		if(countDown!=null)
			countDown.onComplete -= showWarningOnNoTwitter;
	}

}
