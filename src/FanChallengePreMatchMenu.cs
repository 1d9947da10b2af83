using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

public class FanChallengePreMatchMenu : Menu {

	public TextMesh bootsInfo;
	public SpriteRenderer bootsSprite;
	public TextMesh lastScoreTitle;
	public TextMesh bestScoreTitle;
	public TextMesh lastScoreLabel;
	public TextMesh bestScoreLabel;
	public Button bootsButton;
	public Button playButton;
	public Button swapOpponentButton;
	private GarteNoLogin garteNoLogin;
	public Transform playersInfoBox;
	public Transform opponentInfoBox;
	public Transform bootsBox;
	public Transform scoreBox;
	public Transform headingLogo;
	public Transform headingText;
	public FanChallengePreMatchPlayer userPlayer;
	public FanChallengePreMatchPlayer opponentPlayer;
	public TextMesh scoreBoxTitle;
	public TextMesh playerTeamField;
	public TextMesh playerTeamPoints;
	public TextMesh opponentTeamField;
	public TextMesh opponentTeamPoints;
    public TextMesh loadingUserDetailsTextTop;
	public TextMesh loadingUserDetailsTextBottom;
    public TextMesh loadingLockedFileTextTop;
	public TextMesh loadingLockedFileTextBottom;
	public GameObject loadingOpponentInfoSection;
	public GameObject opponentInfoSection;
	public SpriteRenderer playerRankWheelSprite;
	public SpriteRenderer oppRankWheelSprite;
	public TextMesh playerRank;
	public TextMesh oppRank;

	private Vector3 playersInfoPos, opponentInfoPos, bootsPos, scorePos, backPos, playPos;
	private int playerId;
	
	private FanChallengeMatchData fanChallengeMatchData;
	
	public GameObject pointsLoadingAni;
	
	// Used to constantly spin the top half of the opponent info section, to give loading feedback to the user
	public Transform spinnyOpponentSection;
	private float oppSectionSpinBaseY;
	private bool oppSectionIsSpinning;
	private float oppSectionMaxSpinSpeed = 2500f; // Unity Units per second
	private readonly float oppSectionSpinHeight = 429f; // Number of Units until the position should loop. It's approximated visually, based on the location of the opponent info around 0 in the Y.
	
	// Stop the spinning, with a bit of flourish
	private bool stopSpinningOpponentSection;
	private float spinSpeedRetardMultiplier = 0.85f; // At each update we need to retard the speed close to the end, to make the stopping time a bit more obvious
	private float spinSpeedRetardConstant;

	public GameObject opponentBlankAvatar;
	public GameObject opponentAvatar;

    StringBuilder lockedFileStringBuilder = new StringBuilder();
    string lockedFileTextStub = string.Empty;
	
	// Make sure we don't stop the spinning while it's flying through the air so fasly !
	private float spinSpeedFinishMarker = 350f; // When the spin speed is less than this, then we can stop
    private float minFastSpinDuration = 1.5f; // While staying unstopped, spin the thing for this long, at least
	
	// After swapping, a delay so the 'dead' rank wheel already visible doesn't fill again straight away. (We don't have 'Hide-Prior-Fill' anims implemented yet, so have to rely on this.)
    private float oppRankWheelPauseBetweenSegments = 0.3f; 


    // This will allow us to easily tween back in again, with a new player
    static readonly string opponentSwapInAnim = "fcOppAvatarChange";
	static readonly string opponentSwapOutAnim = "fcOppAvatarSwap";
	
	private float retardSpinSpeed( float currentSpeed )
	{
		// Speed shrinks by 15% and then by a further fixed amount each frame, e.g. 2500 becomes
		// 2125 minus spinSpeedRetardConstant. That field is never assigned here, so it stays 0 and
		// only the multiplier acts.
		return currentSpeed * spinSpeedRetardMultiplier - spinSpeedRetardConstant;
	}
    
    private void RandomiseLockedFileText( TextMesh tm )
    {
        // The builder is reused between calls, so it must be cleared first. Otherwise each call
        // would append to the previous text.
        lockedFileStringBuilder.Length = 0;
        lockedFileStringBuilder.Append( lockedFileTextStub );
        // First number isn't zero, because then it sounds like a local call
        lockedFileStringBuilder.Append( UnityEngine.Random.Range( 1, 9 ).ToString() );
        for ( int i = 0; i < 5; ++i )
        {
            // Random.Range with int arguments excludes the upper bound, so each digit is 0 to 8.
            // The leading digit above is 1 to 8, giving a six-digit suffix.
            lockedFileStringBuilder.Append( UnityEngine.Random.Range( 0, 9 ).ToString() );
        }
        tm.text = lockedFileStringBuilder.ToString();
    }
	
	public IEnumerator spinOpponentSectionCR()
	{


        float timeSpentSpinning = 0f;

		opponentInfoSection.SetActive( false );
		loadingOpponentInfoSection.SetActive( true );
		
		float spinSpeed = oppSectionMaxSpinSpeed;
		
		bool bCarryOn = true;
		oppSectionIsSpinning = true;
		while( bCarryOn )
		{
			// If the "Spin to a stop" trigger gets activated, retard the spin speed a bit
			if( stopSpinningOpponentSection && spinSpeed > spinSpeedFinishMarker && timeSpentSpinning >= minFastSpinDuration )
			{
				spinSpeed = retardSpinSpeed( spinSpeed );
			}
			
			// Move it
			float currentY = spinnyOpponentSection.position.y;
			float newY = currentY + Time.deltaTime * spinSpeed;
			// The section moves upward, and crossing the base Y is the moment it wraps. The stop
			// test happens only here, so a stopped section always rests exactly on
			// oppSectionSpinBaseY.
			if( newY > oppSectionSpinBaseY )
			{
				// Looping to the top of the bit we can see. If we're finishing the spin, stop it. Otherwise, repeat (this gives chance fro the final stop flourish)
				if( stopSpinningOpponentSection && spinSpeed <= spinSpeedFinishMarker )
				{
					bCarryOn = false;
					newY = oppSectionSpinBaseY;
				}
				else
				{
					// Wrapping back by one spin height keeps the visible content in the same
					// place. If the spin height changed, the loop would jump visibly.
					newY = oppSectionSpinBaseY - oppSectionSpinHeight;
					
					// Randomise the locked file detail texts every update, so it looks like they're spinning past really quickly?
					RandomiseLockedFileText( loadingLockedFileTextTop );
					RandomiseLockedFileText( loadingLockedFileTextBottom );
				}
			}
			spinnyOpponentSection.position = new Vector3
			( 
				spinnyOpponentSection.position.x,
				newY,
				spinnyOpponentSection.position.z
			);
			
			timeSpentSpinning += Time.deltaTime;
			yield return null;
		}
	
		oppSectionIsSpinning = false;
		stopSpinningOpponentSection = false;
		
		yield return null;
	}
	
	private void enableLoadingAnis( bool enabled )
	{
		// Needed this to not sometimes cause a MissingReferenceException when coming in via the fb first login route
		if( pointsLoadingAni == null )
		{
			Debug.Log( "FansChallengePreMatchMenu is not valid anymore at this point. Ignoring call to enable animation" );
			return;
		}
		
		// No really, it's needed
		if( pointsLoadingAni.activeSelf != enabled )
		{
			pointsLoadingAni.SetActive( enabled );
		}
	}

	public override void init()
	{
		App.instance.SetMenuBackgroundForTeam(null);
		base.init();
		
		opponentBlankAvatar.SetActive( true );
		opponentAvatar.SetActive( false );
		
		// The base Y must be captured before the spin coroutine starts, because the loop and the
		// final stop position are both measured from it.
		oppSectionSpinBaseY = spinnyOpponentSection.position.y;
		StartCoroutine( spinOpponentSectionCR() );
		
		enableLoadingAnis( true );
		playerId = SettingsStore.retrieveSetting<int>(SettingsIds.playerId);
		garteNoLogin = new GarteNoLogin();
		garteNoLogin.retrieveFanChallenge( playerId );
		// The handlers are subscribed after retrieveFanChallenge is called. A reply that arrived
		// synchronously inside that call would not be seen.
		garteNoLogin.retrieveFanChallengeComplete += fanChallengeReceived;
		garteNoLogin.retrieveFanChallengeFailed += fanChallengeFailed;

		// Setup the boots content
		string bootId = SettingsStore.retrieveSetting<string>(SettingsIds.bootId);
		BootsData boot = BootsStore.retrieveBootById(bootId);
		bootsInfo.text = boot.name;
		bootsSprite.sprite = Resources.Load("Boots/" + boot.sprite, typeof(Sprite)) as Sprite;
		
		playButton.setText(StringsStore.retrieve("play"));
		swapOpponentButton.gameObject.SetActive( false );

		swapOpponentButton.click += onSwapOpponentClicked;
		bootsButton.click += onBootsButtonClicked;
		backButton.click += onBackButtonClicked;
		playButton.click += onPlayButtonClicked;

		// Store off pos so we can easily tween back to it
		playersInfoPos = playersInfoBox.position;
		opponentInfoPos = opponentInfoBox.position;
		bootsPos = bootsBox.position;
		scorePos = scoreBox.position;
		backPos = backButton.transform.position;
		playPos = playButton.transform.position;

        string loadingUserDetailsText = StringsStore.retrieve( "fcUserDetails" );
		loadingUserDetailsTextTop.text = loadingUserDetailsText;
		loadingUserDetailsTextBottom.text = loadingUserDetailsText;
		
        lockedFileTextStub = StringsStore.retrieve( "fcLockedFile" ) + " ";
        RandomiseLockedFileText( loadingLockedFileTextTop );
        RandomiseLockedFileText( loadingLockedFileTextBottom );

		string playerName = SettingsStore.retrieveSetting<string>(SettingsIds.playerFullName);
		float playerLevel = SettingsStore.retrieveSetting<float>(SettingsIds.fcPlayerLevel);
		string playerTeam = SettingsStore.retrieveSetting<string>(SettingsIds.fcPlayerTeam);
		string playerAvatar = SettingsStore.retrieveSetting<string>( SettingsIds.avatarSelected );
		string playerTeamPrimaryColourStr = SettingsStore.retrieveSetting<string>( SettingsIds.fcPrimaryColour );
		Color playerTeamPrimaryColour = StickUtil.hexToColor( playerTeamPrimaryColourStr );
		userPlayer.init( playerName, playerLevel, playerAvatar, playerTeam, playerTeamPrimaryColour );
	}

	public override IEnumerator tweenIn()
	{
		// Make sure the big logo's gone
		App.instance.hideBanner();
		
		tweening = true;

		// Off screen
		playersInfoBox.position = TweenHelper.getTargetPosition(playersInfoBox.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X);
		opponentInfoBox.position = TweenHelper.getTargetPosition(opponentInfoBox.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X);
		bootsBox.position = TweenHelper.getTargetPosition(bootsBox.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X);
		scoreBox.position = TweenHelper.getTargetPosition(scoreBox.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X);
		backButton.transform.position = TweenHelper.getTargetPosition(backButton.transform.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X);
		playButton.transform.position = TweenHelper.getTargetPosition(playButton.transform.position, TweenHelper.instance.bottom, TweenHelper.TargetType.JUST_Y);
		
		GoTweenFlow flow = new GoTweenFlow();
		flow.insert(0f, createPosTween(playersInfoBox, playersInfoPos));
		flow.insert(0f, createPosTween(opponentInfoBox, opponentInfoPos));
		flow.insert(0.1f, createPosTween(bootsBox, bootsPos));
		flow.insert(0.05f, createPosTween(scoreBox, scorePos));
		flow.insert(0.15f, createPosTween(backButton.transform, backPos));
		flow.insert(0.2f, createPosTween(playButton.transform, playPos));

		flow.play();

		while (flow.state != GoTweenState.Complete)
		{
			yield return null;
		}

		flow.destroy();
		
		// If an opponent has already loaded, the spinning section is snapped back to its base Y
		// after tweening in.
		if( opponentPlayer.isInitialised() )
		{
			spinnyOpponentSection.position = new Vector3
			( 
				spinnyOpponentSection.position.x,
				oppSectionSpinBaseY,
				spinnyOpponentSection.position.z
			);
		}

		tweening = false;
	}
	
	public override IEnumerator tweenOut()
	{
		yield return StartCoroutine( tweenOut( false ) );
	}

	private IEnumerator tweenOut(bool includeHeading)
	{
		tweening = true;
		GoTweenFlow flow = new GoTweenFlow();
		flow.insert(0f, createPosTween( playersInfoBox, TweenHelper.getTargetPosition( playersInfoBox.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X) ));
		flow.insert(0f, createPosTween( opponentInfoBox, TweenHelper.getTargetPosition( opponentInfoBox.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X) ));
		flow.insert(0.05f, createPosTween( bootsBox, TweenHelper.getTargetPosition( bootsBox.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X) )); 
		flow.insert(0.1f, createPosTween( scoreBox, TweenHelper.getTargetPosition(scoreBox.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X)));
		flow.insert(0.15f, createPosTween( backButton.transform, TweenHelper.getTargetPosition(backButton.transform.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X)));
		flow.insert(0.2f, createPosTween( playButton.transform, TweenHelper.getTargetPosition(playButton.transform.position, TweenHelper.instance.bottom, TweenHelper.TargetType.JUST_Y)));
		
		if(includeHeading)
		{
			flow.insert(0.15f, createPosTween( headingText.transform, TweenHelper.getTargetPosition(headingText.transform.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X)));
			flow.insert(0.15f, createPosTween( headingLogo.transform, TweenHelper.getTargetPosition(headingLogo.transform.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X)));
		}
		
		flow.play();

		while(flow.state != GoTweenState.Complete)
		{
			yield return null;
		}

		flow.destroy();
		tweening = false;
	}

	private void fanChallengeReceived(FanChallengeMatchData matchData)
	{
		// The handlers are removed on success and on failure so a later swap can subscribe again
		// without adding duplicate handlers.
		garteNoLogin.retrieveFanChallengeComplete -= fanChallengeReceived;
		garteNoLogin.retrieveFanChallengeFailed -= fanChallengeFailed;
		
		// Needed this to not sometimes cause a MissingReferenceException when coming in via the fb first login route
		if( gameObject == null )
		{
			Debug.Log( "FansChallengePreMatchMenu is not valid anymore at this point. Ignoring call to fans challenge received" );
			return;
		}
		
		StartCoroutine( fanChallengeReceivedCR( matchData ) );
	}

	private IEnumerator stopSpinningCR()
	{
		// Signal to the spinning sequence to stop.
		stopSpinningOpponentSection = true;
		
		// Wait for it to stop !
		while( oppSectionIsSpinning )
		{
			yield return new WaitForSeconds( 0.1f );
		}
	}
	
	private IEnumerator fanChallengeReceivedCR( FanChallengeMatchData matchData )
	{
		// Insert data into the accordion
		scoreBoxTitle.text = StringsStore.retrieve("fcCurrentFanPoints");
		playerTeamField.text = matchData.fixture.playerTeam.name;
        playerTeamPoints.text = matchData.fixture.playerTeamPoints.ToString();
		opponentTeamField.text = matchData.fixture.opponentTeam.name;
        opponentTeamPoints.text = matchData.fixture.opponentTeamPoints.ToString();
		
		enableLoadingAnis( false );
		// Stopping waits for the spin to come to rest. The opponent info is filled only after the
		// section is back at its base position.
		yield return StartCoroutine( stopSpinningCR() );
		
		// Store off stuff for match start
		fanChallengeMatchData = matchData;
		
		// Opponent in the pre-match scene
		opponentPlayer.SetAvatarLayerMasked();
		if ( !opponentPlayer.gameObject.activeSelf )
		{
			opponentPlayer.gameObject.SetActive( true );
		}
		string oppTextColS = matchData.fixture.opponentTeam.primaryColour;
		Color oppTextCol = StickUtil.hexToColor( oppTextColS );
		FanChallengeOpponentMatchData opponentData = matchData.opponent;
		string opponentTeam = matchData.fixture.opponentTeam.name;
		opponentPlayer.initWithoutFillingRankWheel( opponentData.name, opponentData.level, opponentData.avatar, opponentTeam, oppTextCol );
		// Avatar layers are masked while the opponent is initialised and restored afterwards, so
		// the change of avatar is hidden during setup.
		opponentPlayer.showAvatarForTeam( matchData.fixture.opponentTeam ); // Needed if they've just been generated randomly
		opponentPlayer.SetAvatarLayerNormal();
		
		// Might be swapping back in, or might not be, but needs doing either way.
		opponentPlayer.animation.clip = opponentPlayer.animation[ opponentSwapInAnim ].clip;
		opponentPlayer.animation.Rewind();
		opponentPlayer.animation[ opponentSwapInAnim ].speed = 1f;
		opponentPlayer.animation.Play();
		
		// Opponent in the match start thing
		SettingsStore.storeSetting( SettingsIds.fcOpponentLevel, opponentData.level );
		SettingsStore.storeSetting( SettingsIds.fcOpponentName, opponentData.name );
		SettingsStore.storeSetting( SettingsIds.fcOpponentTeam, opponentTeam );
		SettingsStore.storeSetting( SettingsIds.fcOpponentAvatar, opponentData.avatar );
		SettingsStore.storeOpponentTeam( matchData.fixture.opponentTeam );
		
		// Animate the points rank rings one at a time
		int oppRankLevel = 0;
		int oppRankProgress = 0;
		FanChallengePlayerData.parseLevel( opponentData.level, ref oppRankLevel, ref oppRankProgress );

        // The swap button and the rank-wheel fill wait until the swap-in animation finishes. This
        // avoids a second swap or a wheel fill starting partway through the animation.
        while (opponentPlayer.animation.isPlaying)
        {
            yield return new WaitForSeconds(.05f);
        }

        swapOpponentButton.gameObject.SetActive(matchData.canSwapOpponent);

        StartCoroutine( opponentPlayer.fillRankWheelCR( oppRankWheelPauseBetweenSegments ) );
	}
	
	private void fanChallengeFailed( string error )
	{
		// On failure the spin is told to stop, but fanChallengeMatchData stays as it was. If no
		// challenge has loaded, Play does nothing because isDataAvailable returns false.
		stopSpinningOpponentSection = true;
		
		garteNoLogin.retrieveFanChallengeComplete -= fanChallengeReceived;
		garteNoLogin.retrieveFanChallengeFailed -= fanChallengeFailed;

		enableLoadingAnis( false );
	}
	
	private void configureMatch()
	{
		Match newMatch = new Match();
		
		// These values come from the received challenge: the opponent's goals and score set the
		// opponent side of the match.
		newMatch.opponentGoalTimes = fanChallengeMatchData.opponent.goals;

		MatchConfig matchConfig = new MatchConfig();
		newMatch.matchConfig = matchConfig;
		MatchData matchData = new MatchData();
		newMatch.opponentTargetNumGoals = fanChallengeMatchData.opponent.score;
		matchConfig.challengeId = fanChallengeMatchData.challengeId;
		matchConfig.worldDomIndex = fanChallengeMatchData.scenarioId;
		matchConfig.gameMode = "fanChallenge";
		matchConfig.matchId = matchData.matchId;
		matchConfig.matchData = matchData;
		matchConfig.bootsData = BootsStore.retrieveBootById(SettingsStore.retrieveSetting<string>(SettingsIds.bootId));
		
		// FanChallenge specific player/team data
		FanTeam defTeam = fanChallengeMatchData.fixture.opponentTeam;
		FanTeam attTeam = fanChallengeMatchData.fixture.playerTeam;
		
		TeamConfig playerTeamConfig = new TeamConfig();
		playerTeamConfig.mainColour = attTeam.shirtColour1;
		playerTeamConfig.name = attTeam.name;
		playerTeamConfig.shortName = attTeam.shortName;
		playerTeamConfig.id = attTeam.id.ToString();
		playerTeamConfig.defenderShortsColour = defTeam.shortsColour; // Yes, defTeam
		playerTeamConfig.defenderSocksColour = defTeam.socksColour; // Yes, defTeam
		playerTeamConfig.defenderShirt = attTeam.shirtPattern; // Yes, attTeam - their shirt pattern is used for goal notifications, and only needs sending to the devices that care
		playerTeamConfig.hair = attTeam.hairColour;
		playerTeamConfig.skin = attTeam.skinColour;
		newMatch.matchConfig.playerTeam = playerTeamConfig;

		TeamConfig opponentTeamConfig = new TeamConfig();
		opponentTeamConfig.id = defTeam.id.ToString();
		opponentTeamConfig.name = defTeam.name;
		opponentTeamConfig.shortName = defTeam.shortName;
		opponentTeamConfig.defenderShirt = defTeam.shirtPattern;
		opponentTeamConfig.hair = defTeam.hairColour;
		opponentTeamConfig.skin = defTeam.skinColour;
		opponentTeamConfig.mainColour = defTeam.shirtColour1;
		opponentTeamConfig.shirtColour2 = defTeam.shirtColour2;
		opponentTeamConfig.defenderShortsColour = defTeam.shortsColour;
		opponentTeamConfig.defenderSocksColour = defTeam.socksColour;
		opponentTeamConfig.colourShirt = true; // Defenders;
		opponentTeamConfig.goalKeeperShirtColour = defTeam.gkShirtColour;
		opponentTeamConfig.goalKeeperShortsColour = defTeam.gkShortsColour;
		opponentTeamConfig.goalKeeperSocksColour = defTeam.gkSocksColour;
		newMatch.matchConfig.opponentTeam = opponentTeamConfig;

		// The match must be stored on MatchManager before the transition begins, because the game
		// is shown once the tween out completes.
		MatchManager.instance.currentMatch = newMatch;
		
		// Goooooo
		StartCoroutine( transitionToMatch() );
	}
	
	private IEnumerator transitionToMatch()
	{
		// Tween stuff out and go
		yield return StartCoroutine( tweenOut( true ) );
		App.instance.showGame();
	}
	
	private IEnumerator onSwapOpponentCR()
	{
		swapOpponentButton.gameObject.SetActive( false );
		
		// Whizz them across the screen sounds awesome
		opponentPlayer.animation.clip = opponentPlayer.animation[ opponentSwapOutAnim ].clip;
		opponentPlayer.animation[ opponentSwapOutAnim ].normalizedTime = 1f;
		opponentPlayer.animation[ opponentSwapOutAnim ].speed = -1f;
		opponentPlayer.animation.Play();
		
		while( opponentPlayer.animation.isPlaying )
		{
			yield return null;
		}
		
		// The rank wheel is cleared before the new opponent loads, so the old fill is not shown
		// for the new opponent.
		opponentPlayer.clearRankWheel();
		
		// Try to load up a new one
        StartCoroutine(spinOpponentSectionCR());
        enableLoadingAnis(true);
        // The handlers are subscribed again here because fanChallengeReceived and
        // fanChallengeFailed both removed them.
        garteNoLogin.retrieveFanChallengeComplete += fanChallengeReceived;
		garteNoLogin.retrieveFanChallengeFailed += fanChallengeFailed;
		garteNoLogin.retrieveFanChallengeSwapOpponent( playerId );
	}
	
	private void onSwapOpponentClicked()
	{
		StartCoroutine( onSwapOpponentCR() );
	}
	
	private void onBootsButtonClicked()
	{
		StartCoroutine( App.instance.showBootRoomMenu() );
	}

	private void onBackButtonClicked()
	{
		enableLoadingAnis( false );
		App.instance.tweenBack();
	}

	private bool isDataAvailable()
	{
		return ( fanChallengeMatchData != null );
	}

	private void onPlayButtonClicked()
	{
		// Play is ignored until a challenge has been received.
		if (isDataAvailable())
		{
			enableLoadingAnis( false );
			configureMatch();
		}
	}
	
}
