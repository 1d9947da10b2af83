using UnityEngine;
using System.Collections;

public class FriendsMenu : Menu 
{
	public FriendList friendList;
	public GameObject tick;

	public GameObject findFriends;
	public TextMesh findFriendsTitle;
	public GameObject findFriendsOnGarteNo;
	public TextMesh findFriendsOnGarteNoTitle;

	public Button garteNoButton;
	public Button gameCenterButton;
	public Button googlePlusButton;
	public Button facebookButton;

	private GameObject garteNoTick;
	private GameObject gameCenterTick;
	private GameObject googlePlusTick;
	private GameObject facebookTick;

	public Clickable textArea;
	public TextMesh textField;
	public GameObject loadingIcon;
	public TextMesh noFriendsTitle;

	public LoginHandler loginHandler;

	public Button cancelButton;
	public Button searchButton;

	private GarteNoLogin garteNoLogin;

	public Transform friendsBox;
	public Transform buttonsBox;
	public Transform title;

	private Vector3 friendsPos;
	private Vector3 buttonsPos;
	private Vector3 titlePos;
	private Vector3 backPos;

	private LastLoginClick lastLoginClick;

	private bool hasToAutoLogin;
	private string autoLoginPlatform;

	private TouchScreenKeyboard keyboard;

	public override void init()
	{
		base.init();

		garteNoLogin = new GarteNoLogin();

		title.GetComponent<CCText>().Text = StringsStore.retrieve("findFriends");

		findFriendsTitle.text = StringsStore.retrieve("findFriends");
		findFriendsOnGarteNoTitle.text = StringsStore.retrieve("findFriendsStick");

		cancelButton.setText(StringsStore.retrieve("cancel"));
		searchButton.setText(StringsStore.retrieve("findSearch"));

		textField.text = StringsStore.retrieve("findFriendName");

		findFriends.SetActive(true);
		findFriendsOnGarteNo.SetActive(false);
		loadingIcon.SetActive(false);

		noFriendsTitle.text = StringsStore.retrieve("noFriends");

		#if UNITY_ANDROID
		initButtonsAndroid();
		#else
		initButtonsIos();
		#endif


		garteNoTick = (GameObject) Instantiate(tick);
		garteNoTick.transform.position = garteNoButton.transform.position;
		garteNoTick.transform.parent = garteNoButton.transform;
		if (!SettingsStore.retrieveSetting<bool>(SettingsIds.isSignedIn))
		{
			garteNoTick.SetActive(false);
		}

		facebookTick = (GameObject) Instantiate(tick);
		facebookTick.transform.position = facebookButton.transform.position;
		facebookTick.transform.parent = facebookButton.transform;
		if (!SettingsStore.retrieveSetting<bool>(SettingsIds.isSignedInWithFacebook))
		{
			facebookTick.SetActive(false);
		}

		googlePlusTick = (GameObject) Instantiate(tick);
		googlePlusTick.transform.position = googlePlusButton.transform.position;
		googlePlusTick.transform.parent = googlePlusButton.transform;
		if (!SettingsStore.retrieveSetting<bool>(SettingsIds.isSignedInWithGooglePlus))
		{
			googlePlusTick.SetActive(false);
		}

		gameCenterTick = (GameObject) Instantiate(tick);
		gameCenterTick.transform.position = gameCenterButton.transform.position;
		gameCenterTick.transform.parent = gameCenterButton.transform;
		if (!SettingsStore.retrieveSetting<bool>(SettingsIds.isSignedInWithGameCenter))
		{
			gameCenterTick.SetActive(false);
		}

		tick.gameObject.SetActive(false);

		backButton.click +=onBackButtonClicked;

		loginHandler.init(true, true);

		populateFriendsList();


		friendsPos = friendsBox.position;
		buttonsPos = buttonsBox.position;
		titlePos = title.position;
		backPos = backButton.transform.position;
	}

	public void autoLogin(string platform)
	{
		hasToAutoLogin = true;
		autoLoginPlatform = platform;
	}

	public override IEnumerator tweenIn()
	{
		App.instance.hideBanner();

		tweening = true;

		//Put the links off screen
		title.position = TweenHelper.getTargetPosition(title.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X);
		friendsBox.position = TweenHelper.getTargetPosition(friendsBox.position, TweenHelper.instance.top, TweenHelper.TargetType.JUST_Y);
		buttonsBox.position = TweenHelper.getTargetPosition(buttonsBox.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X);
		backButton.transform.position = TweenHelper.getTargetPosition(backButton.transform.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X);


		GoTweenFlow flow = new GoTweenFlow(); 

		flow.insert(0f, createPosTween(friendsBox, friendsPos));
		flow.insert(0.15f, createPosTween(backButton.transform, backPos));
		flow.insert(0f, createPosTween(buttonsBox, buttonsPos));
		flow.insert(0.25f, createPosTween(title, titlePos));

		flow.play();
		
		while (flow.state!=GoTweenState.Complete)
			yield return null;
		
		flow.destroy();


		tweening = false;

		if (hasToAutoLogin)
		{
			hasToAutoLogin = false;
			if (autoLoginPlatform == LoginPlatform.GarteNo)
			{
				onGarteNoButtonClicked();
			}
			else if (autoLoginPlatform == LoginPlatform.GameCenter)
			{
				onGameCenterButtonClicked();
			}
			else if (autoLoginPlatform == LoginPlatform.Facebook)
			{
				onFacebookButtonClicked();
			}
			else if (autoLoginPlatform == LoginPlatform.GooglePlus)
			{
				onGooglePlusButtonClicked();
			}
		}
	}

	public override IEnumerator tweenOut()
	{
		tweening = true;

		GoTweenFlow flow = new GoTweenFlow(); 
		
		flow.insert(0f, createPosTween(title, TweenHelper.getTargetPosition(title.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X)));
		flow.insert(0f, createPosTween(buttonsBox, TweenHelper.getTargetPosition(buttonsBox.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X)));
		flow.insert(0.15f, createPosTween(backButton.transform, TweenHelper.getTargetPosition(backButton.transform.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X)));
		flow.insert(0.25f, createPosTween(friendsBox, TweenHelper.getTargetPosition(friendsBox.position, TweenHelper.instance.top, TweenHelper.TargetType.JUST_Y)));   

		flow.play();
		
		while (flow.state!=GoTweenState.Complete)
			yield return null;
		
		flow.destroy();


		tweening = false;

	}

	private void initButtonsIos()
	{
		garteNoButton.transform.position = new Vector3(-300, garteNoButton.transform.position.y, garteNoButton.transform.position.z);
		gameCenterButton.transform.position = new Vector3(0, gameCenterButton.transform.position.y, gameCenterButton.transform.position.z);
		facebookButton.transform.position = new Vector3(300, facebookButton.transform.position.y, facebookButton.transform.position.z);

		gameCenterButton.gameObject.SetActive(true);
		googlePlusButton.gameObject.SetActive(false);

		garteNoButton.click +=onGarteNoButtonClicked;
		gameCenterButton.click +=onGameCenterButtonClicked;
		facebookButton.click +=onFacebookButtonClicked;
	}

	private void initButtonsAndroid()
	{
		garteNoButton.transform.position = new Vector3(-250, garteNoButton.transform.position.y, garteNoButton.transform.position.z);
		facebookButton.transform.position = new Vector3(250, facebookButton.transform.position.y, facebookButton.transform.position.z);

		gameCenterButton.gameObject.SetActive(false);
		googlePlusButton.gameObject.SetActive(false);

		garteNoButton.click +=onGarteNoButtonClicked;
		facebookButton.click +=onFacebookButtonClicked;
	}

	private void onGarteNoButtonClicked()
	{
		if (!SettingsStore.retrieveSetting<bool>(SettingsIds.isSignedIn) || 
		    SettingsStore.retrieveSetting<bool>(SettingsIds.isAnonymous) || 
		    SettingsStore.retrieveSetting<int>(SettingsIds.playerId) == 0)
		{
			App.instance.loginPlayerToFindFriends();
		}
		else
		{
			findFriends.SetActive(false);
			findFriendsOnGarteNo.SetActive(true);
			friendList.clearList();
			
			textArea.click += textAreaClick;
			
			FlurryAnalytics.logEvent("Find Friends via GarteNo", false);
			
			cancelButton.click += onCancelButtonClicked;
			searchButton.click += onSearchButtonClicked;
		}
	}

	private void textAreaClick()
	{
		keyboard = TouchScreenKeyboard.Open(textField.text, TouchScreenKeyboardType.Default);
	}

	private void populateFriendsList()
	{
		if (SettingsStore.retrieveSetting<bool>(SettingsIds.isSignedIn) && 
		    !SettingsStore.retrieveSetting<bool>(SettingsIds.isAnonymous) && 
		    	SettingsStore.retrieveSetting<int>(SettingsIds.playerId) != 0)
		{
			garteNoLogin.retrieveFollowedFriendListComplete += onRetrieveFriendListComplete;
			garteNoLogin.retrieveFollowedFriendListFailed += onRetrieveFriendListFailed;

			garteNoLogin.retrieveFollowedFriendList(SettingsStore.retrieveSetting<int>(SettingsIds.playerId));

			loadingIcon.SetActive(true);
		}
		else
		{
			noFriendsTitle.gameObject.SetActive(true);
		}
	}

	private void onRetrieveFriendListComplete(UserData[] userData)
	{
		if (loadingIcon != null)
		{
			loadingIcon.SetActive(false);
		}

		garteNoLogin.retrieveFollowedFriendListComplete -= onRetrieveFriendListComplete;
		garteNoLogin.retrieveFollowedFriendListFailed -= onRetrieveFriendListFailed;

		if (userData.Length > 0)
		{
			if (noFriendsTitle != null)
			{
				noFriendsTitle.gameObject.SetActive(false);
			}
			
			friendList.init(userData);
		}
		else
		{
			if (noFriendsTitle != null)
			{
				noFriendsTitle.gameObject.SetActive(true);
			}
		}

	}

	private void onRetrieveFriendListFailed()
	{
		loadingIcon.SetActive(false);

		garteNoLogin.retrieveFollowedFriendListComplete -= onRetrieveFriendListComplete;
		garteNoLogin.retrieveFollowedFriendListFailed -= onRetrieveFriendListFailed;
	}

	private void onCancelButtonClicked()
	{
		if (keyboard != null && TouchScreenKeyboard.visible)
		{
			keyboard.active = false;
		}
		
		friendList.clearList();
		findFriends.SetActive(true);
		findFriendsOnGarteNo.SetActive(false);
		
		noFriendsTitle.gameObject.SetActive(true);
		
		textArea.click -= textAreaClick;
		cancelButton.click -= onCancelButtonClicked;
		searchButton.click -= onSearchButtonClicked;
	}

	private void onSearchButtonClicked()
	{
		if (keyboard != null && TouchScreenKeyboard.visible)
		{
			keyboard.active = false;
		}
		
		noFriendsTitle.gameObject.SetActive(false);
		loadingIcon.SetActive(true);
		
		int playerId = SettingsStore.retrieveSetting<int>(SettingsIds.playerId);
		garteNoLogin.retrieveFriendList(playerId, textField.text);
		
		garteNoLogin.retrieveFriendListComplete += onRetrieveSearchListComplete;
		garteNoLogin.retrieveFriendListFailed += onRetrieveSearchListFailed;
	}

	private void onRetrieveSearchListComplete(UserData[] userData)
	{
		loadingIcon.SetActive(false);

		garteNoLogin.retrieveFriendListComplete -= onRetrieveSearchListComplete;
		garteNoLogin.retrieveFriendListFailed -= onRetrieveSearchListFailed;

		if (userData.Length > 0)
		{
			noFriendsTitle.gameObject.SetActive(false);
			friendList.init(userData);
		}
		else
		{
			noFriendsTitle.gameObject.SetActive(true);
		}
	}

	private void onRetrieveSearchListFailed()
	{
		loadingIcon.SetActive(false);

		garteNoLogin.retrieveFriendListComplete -= onRetrieveSearchListComplete;
		garteNoLogin.retrieveFriendListFailed -= onRetrieveSearchListFailed;
	}

	private void onFollowFriendsComplete(bool success, UserData[] userData)
	{
		switch (lastLoginClick)
		{
			case LastLoginClick.GAME_CENTER :
				gameCenterTick.SetActive(true);
				break;
			case LastLoginClick.FACEBOOK :
				facebookTick.SetActive(true);
				break;
			case LastLoginClick.GOOGLE_PLUS :
				googlePlusTick.SetActive(true);
				break;
		}

		loginHandler.followFriendsComplete -= onFollowFriendsComplete;

		if (userData != null && userData.Length > 0)
		{
			friendList.init(userData);
		}
		else
		{
			noFriendsTitle.gameObject.SetActive(true);
		}
	}

	private void onGameCenterButtonClicked()
	{
		friendList.clearList();
		noFriendsTitle.gameObject.SetActive(false);

		loginHandler.followFriendsComplete += onFollowFriendsComplete;
		lastLoginClick = LastLoginClick.GAME_CENTER;
		loginHandler.signInGameCenter();

		FlurryAnalytics.logEvent("Find Friends via Game Center", false);
	}

	private void onFacebookButtonClicked()
	{
		friendList.clearList();
		noFriendsTitle.gameObject.SetActive(false);

		loginHandler.followFriendsComplete += onFollowFriendsComplete;
		lastLoginClick = LastLoginClick.FACEBOOK;
		loginHandler.signInFacebook();

		FlurryAnalytics.logEvent("Find Friends via Facebook", false);
	}

	private void onGooglePlusButtonClicked()
	{
		friendList.clearList();
		noFriendsTitle.gameObject.SetActive(false);
		
		loginHandler.followFriendsComplete += onFollowFriendsComplete;
		lastLoginClick = LastLoginClick.GOOGLE_PLUS;
		loginHandler.signInGooglePlus();

		FlurryAnalytics.logEvent("Find Friends via Google+", false);
	}

	private void onBackButtonClicked()
	{
		if (keyboard != null && TouchScreenKeyboard.visible)
		{
			keyboard.active = false;
		}

		App.instance.tweenBack();
	}

	protected override void Update ()
	{
		base.Update();

		if (keyboard != null)
		{
			textField.text = keyboard.text;
		}
	}
	
	void OnGUI()
	{

	}


	private enum LastLoginClick
	{
		GARTENO,
		GAME_CENTER,
		FACEBOOK,
		GOOGLE_PLUS
	}
}
