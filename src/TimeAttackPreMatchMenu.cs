/*
 * Builds the time attack screen shown before a match. init fills in the equipped boots, the last
 * and best scores stored on the device and the player name, and wires the buttons. It also records
 * where each animated panel rests and sends two requests through one GarteNoLogin object: one for
 * the player's score summary and ranks, one for the followed friend list. Each reply handler
 * detaches itself and then shows or hides the rank, friends-scores and find-friends elements.
 * tweenIn returns the panels to the positions saved in init, so init must run first. Leaving for
 * the boots room or the friends menu sets a flag so the next OnEnable reloads that data once.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class TimeAttackPreMatchMenu : Menu {

	public TextMesh bootsInfo;
	public SpriteRenderer bootsSprite;
	public TextMesh lastScoreTitle;
	public TextMesh bestScoreTitle;
	public TextMesh lastScoreLabel;
	public TextMesh bestScoreLabel;
	public Button bootsButton;
	public Button playButton;

	public Button findFriendsButton;
	public Button friendsScoresButton;
	public TextMesh findFriendsTitle;

	public AvatarShow playerAvatar;

	private GarteNoLogin garteNoLogin;

	/// <summary>
	/// Set by onChangeButtonClicked before the boots room opens; the next OnEnable reloads the
	/// equipped boots once and clears it.
	/// </summary>
	private bool checkBoots = false;
	/// <summary>
	/// Set by onAddMoreFriendsButtonClicked before the friends menu opens; the next OnEnable
	/// refetches the ranks and the friend list once and clears it.
	/// </summary>
	private bool checkFriends = false;

	public Transform headerLogo;
	public Transform headerText;
	public Transform friendsBox;
	public Transform bootsBox;
	public Transform scoreBox;

	public TextMesh nameField;
	public TextMesh scoreField;
	public TextMesh friendsRank;
	public TextMesh nationalTitle;
	public TextMesh nationalRank;
	public TextMesh globalRank;

	public GameObject Avatar;

	public Button nationalScoresButton;
	public Button globalScoresButton;

	/// <summary>
	/// Resting positions read in init. tweenIn first jumps each element off-screen and then tweens
	/// it back to these values, so they must be captured before the first tweenIn moves anything.
	/// </summary>
	private Vector3 headerLogoPos;
	private Vector3 headerTextPos;
	private Vector3 friendsPos;
	private Vector3 bootsPos;
	private Vector3 scorePos;
	private Vector3 backPos;
	private Vector3 playPos;

	/// <summary>
	/// Runs on every enable, including the first one before init, so the flags start false and
	/// nothing touches garteNoLogin until init has created it.
	/// </summary>
	void OnEnable(){
		if(checkBoots)
		{
			string equippedBootId = SettingsStore.retrieveSetting<string>(SettingsIds.bootId);	
			BootsData boot = BootsStore.retrieveBootById(equippedBootId);
			bootsInfo.text = boot.name;
			bootsSprite.sprite = Resources.Load("Boots/"+boot.sprite, typeof(Sprite)) as Sprite;
			checkBoots = false;
		}

		// retrieveScoreData runs before populateFriendsList, and both reuse the single
		// garteNoLogin created in init.
		if(checkFriends)
		{
			retrieveScoreData();
			checkFriends = false;
			populateFriendsList();
		}

		// Subscribes on every enable; OnDisable removes it again, and the friend list reply removes
		// it before adding it, so one click runs it once.
		findFriendsButton.click += onAddMoreFriendsButtonClicked;
	}

	void OnDisable(){
		findFriendsButton.click -= onAddMoreFriendsButtonClicked;
	}
	
	public override void init(){		
		base.init();

		TimeAttackScoreData lastScore = ProgressStore.retrieveTimeAttackScore("last");
		TimeAttackScoreData bestScore = ProgressStore.retrieveTimeAttackScore("best");

		// The one request object for this menu; every later refetch from OnEnable goes through it,
		// so each reply handler must detach itself or it would run again on the next reply.
		garteNoLogin = new GarteNoLogin();
        int lastScoreValue = lastScore.score;
        int bestScoreValue = bestScore.score;

		string equippedBootId = SettingsStore.retrieveSetting<string>(SettingsIds.bootId);
		BootsData boot = BootsStore.retrieveBootById(equippedBootId);
		bootsInfo.text = boot.name;
		bootsSprite.sprite = Resources.Load("Boots/"+boot.sprite, typeof(Sprite)) as Sprite;

		nameField.text = SettingsStore.retrieveSetting<string>(SettingsIds.playerFullName);
		lastScoreTitle.text = StringsStore.retrieve("yourLastScore") + ":";
		bestScoreTitle.text = StringsStore.retrieve("yourBestScore") + ":";
		// The "N0" format groups digits with the current culture and shows no decimals, so 12345
		// appears as "12,345" in an English culture.
		lastScoreLabel.text = lastScoreValue.ToString("N0", CultureInfo.CurrentCulture);
		bestScoreLabel.text = bestScoreValue.ToString("N0", CultureInfo.CurrentCulture);
		playButton.setText(StringsStore.retrieve("play"));

		bootsButton.click += onChangeButtonClicked;
		playButton.click += onPlayButtonClicked;
		// Stays hidden until the friend list reply reports no followed friends.
		findFriendsButton.gameObject.SetActive(false);
		backButton.click += onBackButtonClicked;
		nationalScoresButton.click += onNationalScoresClicked;
		globalScoresButton.click += onGlobalScoresClicked;
		friendsScoresButton.click += onFriendsScoresClicked;
		
		// The ranks are filled in later by the reply handler, not before this method returns.
		retrieveScoreData();

		// Captured here because tweenIn overwrites these transforms with off-screen positions
		// before animating them back.
		headerLogoPos = headerLogo.position;
		headerTextPos = headerText.position;
		friendsPos = friendsBox.position;
		bootsPos = bootsBox.position;
		scorePos = scoreBox.position;
		backPos = backButton.transform.position;
		playPos = playButton.transform.position;

		populateFriendsList();
		App.instance.RequireMenuBackground();
	}

	public void refreshPlayerAvatar()
	{
		playerAvatar.refreshPlayerAvatar();
	}

	private void populateFriendsList()
	{
		// Both handlers are attached before the request is sent, and whichever one runs removes
		// both, so each call handles exactly one reply.
		garteNoLogin.retrieveFollowedFriendListComplete += onRetrieveFriendListComplete;
		garteNoLogin.retrieveFollowedFriendListFailed += onRetrieveFriendListFailed;

		garteNoLogin.retrieveFollowedFriendList(SettingsStore.retrieveSetting<int>(SettingsIds.playerId));
	}

	/// <summary>
	/// Shows the banner and snaps each element off-screen along one axis: header logo and score box
	/// to the right, header text, boots box and back button to the left, friends box to the top,
	/// play button to the bottom. It then tweens them home with starts staggered from 0 to 0.25 s
	/// and waits for the flow to finish. After one more frame it unloads unused assets.
	/// </summary>
	public override IEnumerator tweenIn(){
		App.instance.showBanner();
		tweening = true;

		headerLogo.position = TweenHelper.getTargetPosition(headerLogo.position, TweenHelper.instance.right,TweenHelper.TargetType.JUST_X);	
		headerText.position = TweenHelper.getTargetPosition(headerText.position, TweenHelper.instance.left,TweenHelper.TargetType.JUST_X);
		friendsBox.position = TweenHelper.getTargetPosition(friendsBox.position, TweenHelper.instance.top,TweenHelper.TargetType.JUST_Y);
		bootsBox.position = TweenHelper.getTargetPosition(bootsBox.position, TweenHelper.instance.left,TweenHelper.TargetType.JUST_X);
		scoreBox.position = TweenHelper.getTargetPosition(scoreBox.position, TweenHelper.instance.right,TweenHelper.TargetType.JUST_X);
		backButton.transform.position = TweenHelper.getTargetPosition(backButton.transform.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X);		
		playButton.transform.position = TweenHelper.getTargetPosition(playButton.transform.position, TweenHelper.instance.bottom,TweenHelper.TargetType.JUST_Y);

		GoTweenFlow flow = new GoTweenFlow();	
		flow.insert(0.00f, createPosTween(friendsBox, friendsPos));	
		flow.insert(0.10f, createPosTween(bootsBox, bootsPos));	
		flow.insert(0.05f, createPosTween(scoreBox, scorePos));	
		flow.insert(0.15f, createPosTween(backButton.transform, backPos));
		flow.insert(0.20f, createPosTween(playButton.transform, playPos));
		flow.insert(0.25f, createPosTween(headerLogo, headerLogoPos));
		flow.insert(0.25f, createPosTween(headerText, headerTextPos));
		flow.play();

		// tweening stays true for the whole wait, and onAddMoreFriendsButtonClicked ignores clicks
		// until it clears.
		while(flow.state != GoTweenState.Complete)
			yield return null;

		flow.destroy();

		tweening = false;
		yield return null;
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Sends each element off the same edge it entered from; the header leaves first and the
	/// friends box last at 0.25 s. Nothing is restored here, because the next tweenIn starts from
	/// the positions saved in init.
	/// </summary>
	public override IEnumerator tweenOut(){
		tweening = true;

		GoTweenFlow flow = new GoTweenFlow();
		flow.insert(0.00f, createPosTween(headerLogo, TweenHelper.getTargetPosition(headerLogo.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X)));
		flow.insert(0.00f, createPosTween(headerText, TweenHelper.getTargetPosition(headerText.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X)));
		flow.insert(0.05f, createPosTween(bootsBox, TweenHelper.getTargetPosition(bootsBox.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X)));
		flow.insert(0.10f, createPosTween(scoreBox, TweenHelper.getTargetPosition(scoreBox.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X)));
		flow.insert(0.15f, createPosTween(backButton.transform, TweenHelper.getTargetPosition(backButton.transform.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X)));
		flow.insert(0.20f, createPosTween(playButton.transform, TweenHelper.getTargetPosition(playButton.transform.position, TweenHelper.instance.bottom, TweenHelper.TargetType.JUST_Y)));	
		flow.insert(0.25f, createPosTween(friendsBox, TweenHelper.getTargetPosition(friendsBox.position, TweenHelper.instance.top, TweenHelper.TargetType.JUST_Y)));
		flow.play();

		while(flow.state != GoTweenState.Complete)
			yield return null;

        flow.destroy();
		
		tweening = false;
	}
	
	/// <summary>
	/// Sends the summary request for the stored player id. Success and failure both detach the two
	/// handlers, so a later refetch from OnEnable attaches them fresh.
	/// </summary>
	private void retrieveScoreData()
	{
		int playerId = SettingsStore.retrieveSetting<int>(SettingsIds.playerId);
		
		garteNoLogin.retrieveTimeAttackScoreList(playerId);
		garteNoLogin.retrieveTimeAttackListComplete += onRetrieveTimeAttackScoreListComplete;
		garteNoLogin.retrieveTimeAttackListFailed += onRetrieveTimeAttackScoreListFailed;
	}
	
	/// <summary>
	/// Writes the player's score and ranks. The region title changes only when the reply carries a
	/// region; otherwise its earlier text stays.
	/// </summary>
	private void onRetrieveTimeAttackScoreListComplete(TimeAttackSummaryScoreData scoreData)
	{
		garteNoLogin.retrieveTimeAttackListComplete -= onRetrieveTimeAttackScoreListComplete;
		garteNoLogin.retrieveTimeAttackListFailed -= onRetrieveTimeAttackScoreListFailed;
		
		scoreField.text = scoreData.score.ToString();
		
		if(scoreData.region != null)
		{
			nationalTitle.text = scoreData.region.ToUpper();
		}

		// A rank of 0 means the player has no entry in that table; the button to open it is hidden
		// and the rank shows "-". A later refresh with a rank shows them again.
		if(scoreData.globalRank == 0)
		{
			globalScoresButton.gameObject.SetActive(false);
			globalRank.text = "-";
		}
		else
		{
			globalScoresButton.gameObject.SetActive(true);
			globalRank.text = scoreData.globalRank.ToString();
		}
		
		if(scoreData.regionRank == 0)
		{
			nationalScoresButton.gameObject.SetActive(false);
			nationalRank.text = "-";
		}
		else
		{
			nationalScoresButton.gameObject.SetActive(true);
			nationalRank.text = scoreData.regionRank.ToString();
		}
		
		// For friends, a rank of 0 hides the rank text itself. friendsScoresButton is left to the
		// friend list reply.
		if(scoreData.followingRank == 0)
		{
			friendsRank.gameObject.SetActive(false);
			friendsRank.text = "-";
		}
		else
		{
			friendsRank.gameObject.SetActive(true);
			friendsRank.text = scoreData.followingRank.ToString();
		}	
	}
	
	/// <summary>
	/// A failure only detaches the handlers, so the fields keep whatever the scene or an earlier
	/// reply put there.
	/// </summary>
	private void onRetrieveTimeAttackScoreListFailed()
	{
		garteNoLogin.retrieveTimeAttackListComplete -= onRetrieveTimeAttackScoreListComplete;
		garteNoLogin.retrieveTimeAttackListFailed -= onRetrieveTimeAttackScoreListFailed;
	}
	
	private void onChangeButtonClicked(){
		checkBoots = true;
		StartCoroutine(App.instance.showBootRoomMenu());
	}

	private void onPlayButtonClicked()
	{
		StartCoroutine(tweenToGame ());
	}

	/// <summary>
	/// Runs tweenOut to completion first, so the panels are off-screen before the game screen
	/// appears.
	/// </summary>
	public IEnumerator tweenToGame ()
	{
		yield return StartCoroutine (tweenOut ());

		goToGame ();
	}

	/// <summary>
	/// Builds the match from the stored country and boots ids, with "allStar" as the game mode and
	/// goalkeeper values taken from FormationManager. The opponent is the team stored under
	/// GameConfig.stickAwayId. The match becomes MatchManager's current match before showing the
	/// game.
	/// </summary>
	private void goToGame()
	{
		string teamID = SettingsStore.retrieveSetting<string>(SettingsIds.country);
		string bootID = SettingsStore.retrieveSetting<string>(SettingsIds.bootId);

		Match timeAttackMatch = new Match();
		timeAttackMatch.matchConfig = new MatchConfig();
		timeAttackMatch.matchConfig.matchData = new MatchData();
		timeAttackMatch.matchConfig.gameMode = "allStar";
		timeAttackMatch.matchConfig.matchData.gkSideSpeed = FormationManager.timeAttackGKSideSpeed;
		timeAttackMatch.matchConfig.matchData.gkSpeed = FormationManager.timeAttackGKSpeed;
		timeAttackMatch.matchConfig.matchData.gkDiveLength = FormationManager.timeAttackGKDiveLength;
		timeAttackMatch.matchConfig.bootsData = BootsStore.retrieveBootById (bootID);
		timeAttackMatch.matchConfig.playerTeam = TeamsStore.retrieveTeamById (teamID);
		timeAttackMatch.matchConfig.opponentTeam = TeamsStore.retrieveTeamById (GameConfig.stickAwayId);
		
		MatchManager.instance.currentMatch = timeAttackMatch;

		FlurryAnalytics.logEvent ("Time Attack - Started", false);

		App.instance.showGame();
	}

	private void onAddMoreFriendsButtonClicked()
	{
		// Clicks during a tween are dropped. The handler detaches itself before leaving; OnDisable
		// removing it again has no effect, because removing a handler that is not attached does
		// nothing.
		if(!tweening)
		{
			findFriendsButton.click -= onAddMoreFriendsButtonClicked;
			checkFriends = true;
			App.instance.showFriendsMenu(LoginPlatform.None);
		}
	}
	
	private void onBackButtonClicked()
	{
		StartCoroutine(App.instance.tweenBackFromTimeAttackMenu());
	}
	
	private void onFriendsScoresClicked()
	{
    	App.instance.showTimeAttackScoresMenu(TimeAttackScoresMenu.TimeAttackTable.following);
	}
	
	private void onNationalScoresClicked()
	{
    	App.instance.showTimeAttackScoresMenu(TimeAttackScoresMenu.TimeAttackTable.regional);
	}
	
	private void onGlobalScoresClicked()
	{
    	App.instance.showTimeAttackScoresMenu(TimeAttackScoresMenu.TimeAttackTable.global);
	}
			
	/// <summary>
	/// An empty list shows the find-friends button with its title and hides friends-scores; a list
	/// with any friend does the opposite.
	/// </summary>
	private void onRetrieveFriendListComplete(UserData[] userData)
	{
		garteNoLogin.retrieveFollowedFriendListComplete -= onRetrieveFriendListComplete;
		garteNoLogin.retrieveFollowedFriendListFailed -= onRetrieveFriendListFailed;

		if(userData.Length == 0)
		{
			findFriendsButton.gameObject.SetActive(true);
			findFriendsTitle.text = StringsStore.retrieve("findFriends");
			findFriendsButton.click -= onAddMoreFriendsButtonClicked;
			findFriendsButton.click += onAddMoreFriendsButtonClicked;
			friendsScoresButton.gameObject.SetActive(false);
		}
		else
		{
			friendsScoresButton.gameObject.SetActive(true);
			findFriendsButton.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// On failure only find-friends is hidden; friendsScoresButton keeps its current state.
	/// </summary>
	private void onRetrieveFriendListFailed()
	{
		garteNoLogin.retrieveFollowedFriendListComplete -= onRetrieveFriendListComplete;
		garteNoLogin.retrieveFollowedFriendListFailed -= onRetrieveFriendListFailed;

		findFriendsButton.gameObject.SetActive(false);
	}
}
