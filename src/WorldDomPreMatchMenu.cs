/*
 * Drives the screen shown before a match: it displays the stored boots and the two team names,
 * lists followed friends' scores for the match's worldDomIndex, and shows either an
 * add-more-friends button or per-platform find-friends buttons, depending on whether the
 * followed-friend list is empty. init must run first, because it captures the match, creates the
 * GarteNoLogin used by every request and records each element's resting position for the tweens.
 * Leaving for the boot room or a friends menu sets checkBoots or checkFriends, and OnEnable uses
 * those flags to refresh the boots display or to reload scores and friends. Replies arrive through
 * GarteNoLogin events, and the tweening flag makes friend buttons ignore taps while elements
 * slide.
 */
using System.Collections;
using UnityEngine;

public class WorldDomPreMatchMenu : Menu 
{
	public WorldDomFriendList worldDomFriendList;

	public Button bootsButton;
	public Button playButton;
	public Button addMoreFriendsButtons;
	public GameObject findFriendsButtons;
	public TextMesh findFriendsTitle;
	public Button garteNoButton;
	public Button gameCenterButton;
	public Button facebookButton;
	public Button googlePlusButton;
	
	public TextMesh matchInfo;
	public TextMesh bootsInfo;
	public SpriteRenderer bootsSprite;
	
	/// <summary>
	/// Captured from MatchManager in init; its matchConfig supplies the team ids for matchInfo and
	/// the worldDomIndex for score requests.
	/// </summary>
	Match match;
	/// <summary>
	/// Created once in init and reused for every score and friend-list request, so the reload in
	/// OnEnable depends on init having run.
	/// </summary>
	GarteNoLogin garteNoLogin;
	
	/// <summary>
	/// Set when the boot room is opened, so that OnEnable re-reads the stored boot id; it is
	/// cleared once the display is refreshed.
	/// </summary>
	bool checkBoots;
	/// <summary>
	/// Set by any find-friends or add-more-friends tap; on the next OnEnable the friend list is
	/// cleared, and both the scores and the followed-friend list are requested again.
	/// </summary>
	bool checkFriends;

	public Transform headingLogo;
	public Transform headingText;
	public Transform friendsBox;
	public Transform bootsBox;
	public Transform infoBox;

	/// <summary>
	/// Resting positions recorded in init; tweenIn first pushes each element off screen and then
	/// animates it back to these.
	/// </summary>
	Vector3 headingLogoPos;
	Vector3 headingTextPos;
	Vector3 friendsPos;
	Vector3 bootsPos;
	Vector3 infoPos;

	Vector3 backPos;
	Vector3 playPos;
	
	/// <summary>
	/// Runs on each enable; both flags are consumed here, so each flagged refresh happens once.
	/// </summary>
	void OnEnable ()
	{
		if (checkBoots) {
			var bootId = SettingsStore.retrieveSetting <string> (SettingsIds.bootId);
			var bootData = BootsStore.retrieveBootById (bootId);
			bootsInfo.text	= bootData.name;
			bootsSprite.sprite = Resources.Load ("Boots/"+bootData.sprite,typeof(Sprite)) as Sprite;
			checkBoots = false;
		}
		
		// worldDomFriendList.clear runs before the new score request, whose completion handler
		// refills the list through init.
		if (checkFriends) {
			worldDomFriendList.clear ();
			retrieveScoreData ();
			checkFriends = false;
			populateFriendsList ();
		}
		      
		// OnDisable removes these again, and every other place removes a handler before adding it,
		// so re-subscribing here on every enable keeps one handler per button.
		addMoreFriendsButtons.click += onAddMoreFriendsButtonClicked;
		garteNoButton.click += onGarteNoButtonClicked;
		facebookButton.click += onFacebookButtonClicked;
		
		gameCenterButton.click += onGameCenterButtonClicked;
	}

	void OnDisable ()
	{
		addMoreFriendsButtons.click -= onAddMoreFriendsButtonClicked;
		garteNoButton.click -= onGarteNoButtonClicked;
		facebookButton.click -= onFacebookButtonClicked;
		gameCenterButton.click -= onGameCenterButtonClicked;
	}

	/// <summary>
	/// Order matters: match and garteNoLogin are assigned before retrieveScoreData and
	/// populateFriendsList use them, and the resting positions are read before tweenIn moves the
	/// elements.
	/// </summary>
	public override void init ()
	{
		base.init ();
		
		match = MatchManager.instance.currentMatch;
		garteNoLogin = new GarteNoLogin ();

		playButton.setText (StringsStore.retrieve ("play"));

		var bootId = SettingsStore.retrieveSetting <string> (SettingsIds.bootId);
		
		var bootData = BootsStore.retrieveBootById (bootId);
		bootsInfo.text	= bootData.name;
		bootsSprite.sprite = Resources.Load ("Boots/"+bootData.sprite,typeof(Sprite)) as Sprite ;

		// Three lines: the player team's string, the "vs" string and the opponent team's string,
		// each looked up by id.
		matchInfo.text = StringsStore.retrieve (match.matchConfig.playerTeam.id) + "\n" + StringsStore.retrieve ("vs") + "\n" + StringsStore.retrieve (match.matchConfig.opponentTeam.id);

		bootsButton.click += onBootsButtonClicked;
		playButton.click += onPlayButtonClicked;
		 
 
		// Stays hidden until the followed-friend reply decides whether the find-friends buttons
		// are needed.
		findFriendsButtons.SetActive (false);
		backButton.click += onBackButtonClicked;
		
		retrieveScoreData ();	

		headingLogoPos = headingLogo.position;
		headingTextPos = headingText.position;
		friendsPos = friendsBox.position;
		bootsPos = bootsBox.position;
		infoPos = infoBox.position;

		backPos = backButton.transform.position;
		playPos = playButton.transform.position;
		
		populateFriendsList ();
	}

	/// <summary>
	/// Both handlers are attached before the request is sent, and whichever of them runs removes
	/// both, so a finished request leaves no handler behind.
	/// </summary>
	void populateFriendsList ()
	{
		garteNoLogin.retrieveFollowedFriendListComplete += onRetrieveFriendListComplete;
		garteNoLogin.retrieveFollowedFriendListFailed += onRetrieveFriendListFailed;
		garteNoLogin.retrieveFollowedFriendList (SettingsStore.retrieveSetting <int> (SettingsIds.playerId));
	}

	#region Tweening

	/// <summary>
	/// The banner is hidden, then each element is placed off screen along one axis. The flow slides
	/// the elements back to their recorded positions with staggered starts: friends box at 0, info
	/// at 0.05, boots at 0.1, back at 0.15, play at 0.2 and both heading parts at 0.25. The
	/// coroutine polls the flow every frame and clears tweening only after the flow completes.
	/// </summary>
	public override IEnumerator tweenIn ()
	{
		App.instance.hideBanner();
		
		tweening = true;
		
		headingLogo.position = TweenHelper.getTargetPosition (headingLogo.position,TweenHelper.instance.right,TweenHelper.TargetType.JUST_X);
		headingText.position = TweenHelper.getTargetPosition (headingText.position,TweenHelper.instance.left,TweenHelper.TargetType.JUST_X);
		friendsBox.position = TweenHelper.getTargetPosition (friendsBox.position,TweenHelper.instance.top,TweenHelper.TargetType.JUST_Y);
		bootsBox.position = TweenHelper.getTargetPosition (bootsBox.position,TweenHelper.instance.left,TweenHelper.TargetType.JUST_X);
		infoBox.position= TweenHelper.getTargetPosition (infoBox.position,TweenHelper.instance.right,TweenHelper.TargetType.JUST_X);

		backButton.transform.position = TweenHelper.getTargetPosition (backButton.transform.position,TweenHelper.instance.left,TweenHelper.TargetType.JUST_X);
		playButton.transform.position = TweenHelper.getTargetPosition (playButton.transform.position,TweenHelper.instance.bottom,TweenHelper.TargetType.JUST_Y);
 

		var flow = new GoTweenFlow();
		flow.insert (0f, createPosTween(friendsBox,friendsPos));
		flow.insert (0.1f, createPosTween(bootsBox,bootsPos));
		flow.insert (0.05f, createPosTween(infoBox,infoPos));
		flow.insert (0.15f, createPosTween(backButton.transform,backPos));
		flow.insert (0.20f, createPosTween(playButton.transform,playPos));
		flow.insert (0.25f, createPosTween(headingLogo,headingLogoPos));
		flow.insert (0.25f, createPosTween(headingText,headingTextPos));
		
		flow.play();
		
		while (flow.state != GoTweenState.Complete) {
			yield return null;
		}
		
		flow.destroy();
		
		tweening =  false;
	}

	/// <summary>
	/// Yielding on the nested coroutine means goToGame runs only after every element has left the
	/// screen.
	/// </summary>
	public IEnumerator tweenToGame ()
	{
		yield return StartCoroutine (tweenOut ());
		
		goToGame ();
	}

	/// <summary>
	/// Each target is computed from the element's current position, so the slide-out starts from
	/// wherever the elements are; the friends box leaves last, at 0.25.
	/// </summary>
	public override IEnumerator tweenOut ()
	{
		tweening = true;
		
		var flow = new GoTweenFlow();
		flow.insert (0f, createPosTween(headingLogo,TweenHelper.getTargetPosition (headingLogo.position,TweenHelper.instance.right,TweenHelper.TargetType.JUST_X)));
		flow.insert (0f, createPosTween(headingText,TweenHelper.getTargetPosition (headingText.position,TweenHelper.instance.left,TweenHelper.TargetType.JUST_X)));
		flow.insert (0.05f, createPosTween(bootsBox,TweenHelper.getTargetPosition (bootsBox.position,TweenHelper.instance.left,TweenHelper.TargetType.JUST_X)));
		flow.insert (0.1f, createPosTween(infoBox,TweenHelper.getTargetPosition (infoBox.position,TweenHelper.instance.right,TweenHelper.TargetType.JUST_X)));
		flow.insert (0.15f, createPosTween(backButton.transform,TweenHelper.getTargetPosition (backButton.transform.position,TweenHelper.instance.left,TweenHelper.TargetType.JUST_X)));

		flow.insert (0.2f, createPosTween(playButton.transform,TweenHelper.getTargetPosition (playButton.transform.position,TweenHelper.instance.bottom,TweenHelper.TargetType.JUST_Y)));
		flow.insert (0.25f, createPosTween(friendsBox,TweenHelper.getTargetPosition (friendsBox.position,TweenHelper.instance.top,TweenHelper.TargetType.JUST_Y)));

		flow.play();
		
		while (flow.state != GoTweenState.Complete) {
			yield return null;
		}
		
		flow.destroy();
		
		tweening = false;
	}

	#endregion

	/// <summary>
	/// Requests followed friends' scores for the stored player id and the match's worldDomIndex; a
	/// successful reply refills worldDomFriendList, and either reply detaches both handlers.
	/// </summary>
	void retrieveScoreData ()
	{	
		var playerId = SettingsStore.retrieveSetting <int> (SettingsIds.playerId);

		garteNoLogin.retrieveFollowedWorldDomScoreList(playerId,match.matchConfig.worldDomIndex);
		garteNoLogin.retrieveFollowedWorldDomListComplete += onRetrieveWorldDomScoreListComplete;
		garteNoLogin.retrieveFollowedWorldDomListFailed += onRetrieveWorldDomScoreListFailed;
	}
	
	void onRetrieveWorldDomScoreListComplete (WorldDomScoreData[] scoreData)
	{
		garteNoLogin.retrieveFollowedWorldDomListComplete -= onRetrieveWorldDomScoreListComplete;
		garteNoLogin.retrieveFollowedWorldDomListFailed -= onRetrieveWorldDomScoreListFailed;

		worldDomFriendList.init(scoreData,true);
	}

	void onRetrieveWorldDomScoreListFailed ()
	{
		garteNoLogin.retrieveFollowedWorldDomListComplete -= onRetrieveWorldDomScoreListComplete;
		garteNoLogin.retrieveFollowedWorldDomListFailed -= onRetrieveWorldDomScoreListFailed;
	}
	
	/// <summary>
	/// The flag makes OnEnable show the newly chosen boots when this menu is enabled again.
	/// </summary>
	void onBootsButtonClicked ()
	{
		checkBoots = true;
		StartCoroutine(App.instance.showBootRoomMenu());
	}

	void onPlayButtonClicked ()
	{
		StartCoroutine (tweenToGame());
	}

	/// <summary>
	/// The boot id is read again at play time, so the match uses the latest selection rather than
	/// the one shown at init.
	/// </summary>
	void goToGame ()
	{
		MatchManager.instance.currentMatch.matchConfig.bootsData = BootsStore.retrieveBootById(SettingsStore.retrieveSetting <string> (SettingsIds.bootId));
		App.instance.showGame ();
	}
	
	/// <summary>
	/// Taps during a tween are ignored. The handler detaches itself so that repeated taps open the
	/// friends menu only once, and OnEnable attaches it again; the three platform handlers below
	/// follow the same pattern with their own LoginPlatform.
	/// </summary>
	void onAddMoreFriendsButtonClicked ()
	{
		if (tweening) {
			return;
		}

		addMoreFriendsButtons.click -= onAddMoreFriendsButtonClicked;
		
		checkFriends = true;
		
		App.instance.showFriendsMenu(LoginPlatform.None);
	}
	
	void onGarteNoButtonClicked ()
	{
		if (tweening) {
			return;
		}
		
		garteNoButton.click -= onGarteNoButtonClicked;
		
		checkFriends = true;
		
		App.instance.showFriendsMenu(LoginPlatform.GarteNo);
	}
	
	void onGameCenterButtonClicked ()
	{
		if (tweening) {
			return;
		}

		gameCenterButton.click -= onGameCenterButtonClicked;
		
		checkFriends = true;
		
		App.instance.showFriendsMenu(LoginPlatform.GameCenter);
	}
	
	void onFacebookButtonClicked ()
	{
		if (tweening) {
			return;
		}

		facebookButton.click -= onFacebookButtonClicked;
		
		checkFriends = true;

		App.instance.showFriendsMenu(LoginPlatform.Facebook);
	}

	void onBackButtonClicked ()
	{
		App.instance.tweenBack ();
	}

	#region Friends
	
	/// <summary>
	/// An empty list hides add-more-friends and shows the find-friends group laid out by
	/// initButtonsAndroid. Otherwise add-more-friends is shown, and its handler is removed and then
	/// added, so this call adds no further copy of it.
	/// </summary>
	void onRetrieveFriendListComplete (UserData[] userData)
	{
		garteNoLogin.retrieveFollowedFriendListComplete -= onRetrieveFriendListComplete;
		garteNoLogin.retrieveFollowedFriendListFailed -= onRetrieveFriendListFailed;
		
		if (userData.Length == 0) {
			addMoreFriendsButtons.gameObject.SetActive (false);
			
			findFriendsButtons.SetActive(true);
			findFriendsTitle.text = StringsStore.retrieve("findFriends");
			
			initButtonsAndroid ();
		} else {
			addMoreFriendsButtons.gameObject.SetActive (true);
			
			addMoreFriendsButtons.setText (StringsStore.retrieve("addMoreFriends"));
			addMoreFriendsButtons.click -= onAddMoreFriendsButtonClicked;
			addMoreFriendsButtons.click += onAddMoreFriendsButtonClicked;
			
			findFriendsButtons.SetActive(false);
		}
	}
	
	/// <summary>
	/// On failure the find-friends group is hidden, and add-more-friends keeps whatever state it
	/// had.
	/// </summary>
	void onRetrieveFriendListFailed ()
	{
		garteNoLogin.retrieveFollowedFriendListComplete -= onRetrieveFriendListComplete;
		garteNoLogin.retrieveFollowedFriendListFailed -= onRetrieveFriendListFailed;
		
		findFriendsButtons.SetActive(false);
	}

	/// <summary>
	/// Three-button layout at x -300, 0 and 300, with gameCenterButton shown and googlePlusButton
	/// hidden; each handler is removed before it is added, so repeated calls do not stack handlers.
	/// </summary>
	void initButtonsIos ()
	{
		garteNoButton.transform.position = new Vector3 (-300,garteNoButton.transform.position.y,garteNoButton.transform.position.z);
		gameCenterButton.transform.position = new Vector3 (0,gameCenterButton.transform.position.y,gameCenterButton.transform.position.z);
		facebookButton.transform.position = new Vector3 (300,facebookButton.transform.position.y,facebookButton.transform.position.z);
		
		gameCenterButton.gameObject.SetActive (true);
		googlePlusButton.gameObject.SetActive (false);
		
		garteNoButton.click -= onGarteNoButtonClicked;
		garteNoButton.click += onGarteNoButtonClicked;
		gameCenterButton.click -= onGameCenterButtonClicked;
		gameCenterButton.click += onGameCenterButtonClicked;
		facebookButton.click -= onFacebookButtonClicked;
		facebookButton.click += onFacebookButtonClicked;
	}
	
	/// <summary>
	/// Two-button layout at x -250 and 250; gameCenterButton and googlePlusButton are hidden, so
	/// only the GarteNo and facebook handlers are attached again.
	/// </summary>
	void initButtonsAndroid ()
	{
		garteNoButton.transform.position = new Vector3 (-250,garteNoButton.transform.position.y,garteNoButton.transform.position.z);
		facebookButton.transform.position = new Vector3 (250,facebookButton.transform.position.y,facebookButton.transform.position.z);
		
		gameCenterButton.gameObject.SetActive (false);
		googlePlusButton.gameObject.SetActive (false);
		
		garteNoButton.click -= onGarteNoButtonClicked;
		garteNoButton.click += onGarteNoButtonClicked;
		facebookButton.click -= onFacebookButtonClicked;
		facebookButton.click += onFacebookButtonClicked;
	}
	
	#endregion
}
