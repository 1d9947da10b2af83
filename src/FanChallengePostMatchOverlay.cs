/*
 * Shows the result screen after a fan challenge match. init sends the result, or a forfeit, to the
 * server through GarteNoLogin and slides the panels in. The server reply then fills both player
 * cards, sets the shared match result, and starts one coroutine that plays the win, loss or draw
 * animation and counts team points up. A failed send only shows the connection warning. Awake
 * parks the panels off screen, tweenIn brings them back, and Continue slides them out before
 * handing control back through onContinueButtonClick.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Globalization;
using UnityEngine;


public class FanChallengePostMatchOverlay : Overlay
{
    public Button	continueButton;
	public Button	facebookButton;
	public Button	twitterButton;
	
	/// <summary>
	/// Created on the first Twitter tap. If it completes before the app is paused, the "Twitter not
	/// installed" warning is shown.
	/// </summary>
	private CountDownToAction countDown;
    /// <summary>
    /// At most one warning overlay exists at a time. It is cleared when dismissed or when this
    /// overlay is disabled.
    /// </summary>
    private WarningOkOverlay warningOverlay;

    public FanChallengeClock fixtureClock;
    
    public TextMesh scoreBoxTitle;

    public TextMesh playerTeamField;
    public TextMesh playerTeamPoints;

    public TextMesh opponentTeamField;
    public TextMesh opponentTeamPoints;

    public FanChallengePreMatchPlayer userPlayer;
    public FanChallengePreMatchPlayer opponentPlayer;
    
    public GameObject connectionWarning; 
    public CCText connectionWarningField;
    
       
    public GameObject loadingAni;
    public GameObject playerInfoContainer;
    
    public GameObject playerWinPointsObj;
    public GameObject opponentWinPointsObj;
    
    public GameObject playerWinResultObj;
    public GameObject opponentWinResultObj;
    
    public GameObject drawResultObject;

    private Match match;
    private GarteNoLogin garteNoLogin;

    /// <summary>
    /// Unix time in seconds at which the challenge ends. It stays zero until the server reply
    /// arrives, and Update leaves the clock alone while it is zero.
    /// </summary>
    private long endTime;

    public GameObject headingLogoObject;
    public GameObject headingTextObject;
    public GameObject socialBoxObject;
    public GameObject scoreBoxObject;
    public GameObject infoBoxObject;
    public GameObject continueButtonObject;

    /// <summary>
    /// On-screen positions cached in Awake before the panels are moved away. tweenIn moves each
    /// panel back to these.
    /// </summary>
    private Vector3 headingLogoObjectPos;
    private Vector3 headingTextObjectPos;
    private Vector3 socialBoxObjectPos;
    private Vector3 scoreBoxObjectPos;
    private Vector3 infoBoxObjectPos;
    private Vector3 continueButtonObjectPos;
    
    /// <summary>
    /// Parking spot for the result badges while their texts are set, so they are active but out of
    /// view.
    /// </summary>
    private static readonly Vector3 offScreenPosition = new Vector3(1500.0f,0.0f,100.0f);
    
    private const string playerWinAnimName = "FanChallengePostMatchPlayerWin_Anim";
    private const string opponentWinAnimName = "FanChallengePostMatchOpponentWin_Anim";
    private const string drawAnimName = "FanChallengePostMatchDraw_Anim";
	
	/// <summary>
	/// Seconds per one-point step of the count-up, so a gain of 6 takes about 3 s.
	/// </summary>
	private float pointsIncreaseWaitTime = 0.5f;
	
	public CCText playerResultPointsText;
	public CCText opponentResultPointsText;
	public CCText playerWinText;
	public CCText opponentWinText;
	public CCText drawText;
	

	public Animation playerWinAnim;
	public Animation opponentWinAnim;
	public Animation drawAnim;

    /// <summary>
    /// Invoked after the exit tween with no null check, so it must be assigned before Continue can
    /// be tapped.
    /// </summary>
    public Action onContinueButtonClick;
	
	public void Awake()
	{

        // The positions must be read before the moves below. Reading them afterwards would give
        // tweenIn nothing to do.
        headingLogoObjectPos = headingLogoObject.transform.position;
        headingTextObjectPos = headingTextObject.transform.position;
        socialBoxObjectPos = socialBoxObject.transform.position;
        scoreBoxObjectPos = scoreBoxObject.transform.position;
        infoBoxObjectPos = infoBoxObject.transform.position;
        continueButtonObjectPos = continueButton.gameObject.transform.position;
        // The heading logo, score box and info box move off to the right, and the heading text and
        // social box to the left. The continue button moves below the screen. Each moves on one
        // axis only.
        headingLogoObject.transform.position = TweenHelper.getTargetPosition(headingLogoObject.transform.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X);
        headingTextObject.transform.position = TweenHelper.getTargetPosition(headingTextObject.transform.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X);
        socialBoxObject.transform.position = TweenHelper.getTargetPosition(socialBoxObject.transform.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X);
        scoreBoxObject.transform.position = TweenHelper.getTargetPosition(scoreBoxObject.transform.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X);
        infoBoxObject.transform.position = TweenHelper.getTargetPosition(infoBoxObject.transform.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X);
        continueButtonObject.transform.position = TweenHelper.getTargetPosition(continueButtonObject.transform.position, TweenHelper.instance.bottom, TweenHelper.TargetType.JUST_Y);

		// All result badges start hidden. Only the coroutine for the actual result shows them.
		playerWinPointsObj.SetActive(false);
        opponentWinPointsObj.SetActive(false);

        playerWinResultObj.SetActive(false);
        opponentWinResultObj.SetActive(false);

        drawResultObject.SetActive(false);
	}

    /// <summary>
    /// Each call adds its button and request handlers with +=, so a second call would make every
    /// tap run twice.
    /// </summary>
    public void init(Match match)
    {
        this.match = match;
       
        // The spinner stays and the player cards stay hidden until the server replies.
        loadingAni.SetActive(true);
        playerInfoContainer.SetActive(false);
        
        connectionWarning.SetActive(false);
        connectionWarningField.Text = StringsStore.retrieve(String.Empty);
        
		continueButton.setText(StringsStore.retrieve("continue"));

        scoreBoxTitle.text = StringsStore.retrieve("fcCurrentFanPoints");

		facebookButton.click += onFacebookButtonClicked;
		twitterButton.click += onTwitterButtonClicked;
        
        garteNoLogin = new GarteNoLogin();
        
        continueButton.click += onContinueButton;

        int playerId = SettingsStore.retrieveSetting<int>(SettingsIds.playerId);

        // Goal minutes are sent as one comma-joined string. For example, goals at 12 and 40 give
        // "12,40", and no goals gives an empty string.
        List<string> stringGoalTimes = match.playerGoalTimes.ConvertAll(((int item) => { return item.ToString(); }));
        
        string goalTimesString = String.Join(",", stringGoalTimes.ToArray());
        
        // Recorded before the send, whether or not the match was forfeited.
        ProgressStore.storeUnlockable(UnlockableIds.CompleteFanChallengeMatch, 1.0f, false);
        
        // A forfeit sends only the player and challenge ids. Goals and goal times are left out.
        if (match.hasForfeited)
        {
            garteNoLogin.sendFanChallengeForfeit(playerId, match.matchConfig.challengeId);
        }
        else
        {
            garteNoLogin.sendFanChallengeResult(playerId, match.matchConfig.challengeId, match.playerNumGoals, goalTimesString);
        }
        
        // The handlers are added after the request starts. Whichever handler runs first removes
        // both, so only one outcome is handled.
        garteNoLogin.sendFanChallengeResultComplete += sendFanChallengeResultComplete;
        garteNoLogin.sendFanChallengeResultFailed += sendFanChallengeResultFailed;

        // The slide-in starts at once and runs while the request is pending.
        StartCoroutine(tweenIn());
	}
    
    void setActive(bool isActive)
    {
        continueButton.setEnabled(isActive);
		facebookButton.setEnabled(isActive);
		twitterButton.setEnabled(isActive);
    }

    /// <summary>
    /// Fills the cards and picks the result animation from the server reply. The player's level
    /// comes from the reply. The opponent's level, name, team, avatar and colour come from stored
    /// settings.
    /// </summary>
    void sendFanChallengeResultComplete(FanChallengeMatchResultData resultData)
    {
        garteNoLogin.sendFanChallengeResultComplete -= sendFanChallengeResultComplete;
        garteNoLogin.sendFanChallengeResultFailed -= sendFanChallengeResultFailed;

        string playerFullName = SettingsStore.retrieveSetting<string>(SettingsIds.playerFullName);
        
        float playerLevel = resultData.pointsAfter.level;
        
        string playerTeam = SettingsStore.retrieveSetting<string>(SettingsIds.fcPlayerTeam);
        
        string playerAvatar = SettingsStore.retrieveSetting<string>(SettingsIds.avatarSelected);
        string playerColor = SettingsStore.retrieveSetting<string>(SettingsIds.fcPrimaryColour);
        
        userPlayer.init(playerFullName, playerLevel, playerAvatar, playerTeam, StickUtil.hexToColor(playerColor));

        // The level is truncated for the unlockable check, so 4.7 counts as level 4.
        ProgressStore.checkFanChallengeUnlockablesForLevel((int)playerLevel);

        float opponentLevel = SettingsStore.retrieveSetting<float>(SettingsIds.fcOpponentLevel);
        
        
        string opponentName = SettingsStore.retrieveSetting<string>(SettingsIds.fcOpponentName);
        string opponentTeam = SettingsStore.retrieveSetting<string>(SettingsIds.fcOpponentTeam);  
        string opponentAvatar = SettingsStore.retrieveSetting<string>(SettingsIds.fcOpponentAvatar);
        string opponentColor = SettingsStore.retrieveSetting<string>(SettingsIds.fcPrimaryColourO);
        
        FanTeam opponentTeamData = SettingsStore.retrieveOpponentTeam();
        
        opponentPlayer.init(opponentName, opponentLevel, opponentAvatar, opponentTeam, StickUtil.hexToColor(opponentColor));
        opponentPlayer.showAvatarForTeam(opponentTeamData);

        // Stripping quotes turns a quoted result such as "\"win\"" into "win" so the switch below
        // can match it.
        resultData.result = resultData.result.Replace("\"", String.Empty);
        
        //scores and fan points

        switch (resultData.result)
        {
            // The result goes into a static field on FanChallengeFanRankMenu, so it outlives this
            // overlay. Any string other than win, lose or draw gives NONE.
            case "win":
                FanChallengeFanRankMenu.eResult = EMatchResult.WIN;
                break;
            case "lose":
                FanChallengeFanRankMenu.eResult = EMatchResult.LOSS;
                break;
            case "draw":
                FanChallengeFanRankMenu.eResult = EMatchResult.DRAW;
                break;
            default:
                FanChallengeFanRankMenu.eResult = EMatchResult.NONE;
                break;
        }

        scoreBoxTitle.text = StringsStore.retrieve("fcCurrentFanPoints");

        playerTeamField.text = playerTeam;
        opponentTeamField.text = opponentTeam;


        // These labels show the totals from the reply right away. The result coroutine later
        // counts one of them up from these values, or both on a draw.
        playerTeamPoints.text = resultData.playerTeamPoints.ToString();
        opponentTeamPoints.text = resultData.opponentTeamPoints.ToString();
        
        // Read as an int setting and widened to long. From here on, Update drives the fixture
        // clock.
        endTime = SettingsStore.retrieveSetting<int>(SettingsIds.fcEndTime);
        
        loadingAni.SetActive(false);
        playerInfoContainer.SetActive(true);
            
        // With NONE no coroutine starts, so no badge, animation or count-up appears, though the
        // cards are visible.
        switch(FanChallengeFanRankMenu.eResult)
        {
            case EMatchResult.WIN:
                StartCoroutine(playerWinCR(resultData.playerTeamPoints, resultData.playerTeamGain));
                break;
            case EMatchResult.LOSS:
                StartCoroutine(opponentWinCR(resultData.opponentTeamPoints, resultData.opponentTeamGain));
                break;
            case EMatchResult.DRAW:
                StartCoroutine(drawCR(resultData.playerTeamPoints, resultData.opponentTeamPoints, resultData.playerTeamGain, resultData.opponentTeamGain));
                break;
        }
    }
    
    /// <summary>
    /// Counts the label from pts up to pts + add, one step every pointsIncreaseWaitTime. A negative
    /// start is shown as 0, but the target still uses the raw value: pts -3 and add 5 start at 0
    /// and stop at 2. A zero or negative add leaves the label at its start value.
    /// </summary>
    IEnumerator addToPointsCR(TextMesh pointsText, int pts, int add)
    {
        int displayPts = pts;
        int targetPts = pts + add;
        
        if (displayPts < 0)
        {
            displayPts = 0;
        }

        pointsText.text = displayPts.ToString();
        
        while (displayPts < targetPts)
        {
            yield return new WaitForSeconds(pointsIncreaseWaitTime);
            displayPts++;
            pointsText.text = displayPts.ToString();
        }
        
        yield return null;
    }
    
    IEnumerator playerWinCR(int totalPoints, int gain)
    {
        // The badges are first activated off screen with their texts set for 0.2 s. They are then
        // hidden and returned to their cached positions before the animation plays.
        Vector3 playerCachedPosition = playerWinPointsObj.transform.position;
        Vector3 resultCachedPosition = playerWinResultObj.transform.position;
        
        playerWinPointsObj.transform.position = offScreenPosition;
        playerWinResultObj.transform.position = offScreenPosition;
        
        playerWinPointsObj.SetActive(true);
        playerWinResultObj.SetActive(true);
        
        playerResultPointsText.Text = "+"+gain;
        playerWinText.Text = StringsStore.retrieve("fcWin");

        yield return new WaitForSeconds(0.2f);

        playerWinPointsObj.SetActive(false);
        playerWinResultObj.SetActive(false);

        playerWinPointsObj.transform.position = playerCachedPosition;
        playerWinResultObj.transform.position = resultCachedPosition;

        // The named clip becomes the default and is rewound, so Play runs it from the start.
        playerWinAnim.clip = playerWinAnim[playerWinAnimName].clip;
        playerWinAnim[playerWinAnimName].normalizedTime = 0f;
        playerWinAnim.Play();

        // Polled every 0.1 s. The count-up starts only after the animation has stopped.
        while (playerWinAnim.isPlaying)
        {
            yield return new WaitForSeconds(0.1f);
        }
        
        yield return StartCoroutine(addToPointsCR(playerTeamPoints, totalPoints, gain));
    }

    /// <summary>
    /// Same sequence as playerWinCR, using the opponent's badges, texts and animation. The badge
    /// text uses the same "fcWin" string.
    /// </summary>
    IEnumerator opponentWinCR(int totalPoints, int gain)
    {
        Vector3 oppCachedPosition = opponentWinPointsObj.transform.position;
        Vector3 resultCachedPosition = opponentWinResultObj.transform.position;
        
        opponentWinPointsObj.transform.position = offScreenPosition;
        opponentWinResultObj.transform.position = offScreenPosition;
        
        opponentWinPointsObj.SetActive(true);
        opponentWinResultObj.SetActive(true);
        
        opponentResultPointsText.Text = "+"+gain;
        opponentWinText.Text = StringsStore.retrieve("fcWin");


        yield return new WaitForSeconds(0.2f);

        opponentWinPointsObj.SetActive(false);
        opponentWinResultObj.SetActive(false);

        opponentWinPointsObj.transform.position = oppCachedPosition;
        opponentWinResultObj.transform.position = resultCachedPosition;

        opponentWinAnim.clip = opponentWinAnim[opponentWinAnimName].clip;
        opponentWinAnim[opponentWinAnimName].normalizedTime = 0f;
        opponentWinAnim.Play();

        while (opponentWinAnim.isPlaying)
        {
            yield return new WaitForSeconds(0.1f);
        }
        
        yield return StartCoroutine(addToPointsCR(opponentTeamPoints, totalPoints, gain));
    }
    
    /// <summary>
    /// Draw path: both points badges and the draw badge go through the same off-screen setup, then
    /// the draw animation plays.
    /// </summary>
    IEnumerator drawCR(int playerTotalPoints, int opponentTotalPoints, int playerGain, int opponentGain)
    {
        Vector3 playersCachedPosition = playerWinPointsObj.transform.position;
        Vector3 oppCachedPosition = opponentWinPointsObj.transform.position;
        Vector3 resultCachedPosition = drawResultObject.transform.position;
        
        playerWinPointsObj.transform.position = offScreenPosition;
        opponentWinPointsObj.transform.position = offScreenPosition;
        drawResultObject.transform.position = offScreenPosition;


        opponentWinPointsObj.SetActive(true);
        playerWinPointsObj.SetActive(true);
        drawResultObject.SetActive(true);

        playerResultPointsText.Text = "+"+playerGain;
        opponentResultPointsText.Text = "+"+opponentGain;
        drawText.Text = StringsStore.retrieve("fcDraw");

        yield return new WaitForSeconds(0.2f);

        opponentWinPointsObj.SetActive(false);
        playerWinPointsObj.SetActive(false);
        drawResultObject.SetActive(false);

        playerWinPointsObj.transform.position = playersCachedPosition;
        opponentWinPointsObj.transform.position = oppCachedPosition;
        drawResultObject.transform.position = resultCachedPosition;
        
        drawAnim[drawAnimName].normalizedTime = 0f;
        drawAnim.Play();

        while (drawAnim.isPlaying)
        {
            yield return new WaitForSeconds(0.1f);
        }
        
        // The two count-ups run one after the other, opponent first, so a draw takes as long as
        // both gains together.
        yield return StartCoroutine(addToPointsCR(opponentTeamPoints, opponentTotalPoints, opponentGain));
        yield return StartCoroutine(addToPointsCR(playerTeamPoints, playerTotalPoints, playerGain));
    }
    
    /// <summary>
    /// Only the warning is shown. The spinner stays, the cards stay hidden, and no retry is made
    /// here; Continue still works.
    /// </summary>
    void sendFanChallengeResultFailed(string error)
    {
        garteNoLogin.sendFanChallengeResultComplete -= sendFanChallengeResultComplete;
        garteNoLogin.sendFanChallengeResultFailed -= sendFanChallengeResultFailed;
        
        connectionWarning.SetActive(true);
    }

    void onFacebookButtonClicked()
    {
        string oppTeam = SettingsStore.retrieveSetting<string>(SettingsIds.fcOpponentTeam);
        // Lower-casing first makes title case work for names stored in capitals: "NORTH CITY"
        // becomes "North City".
        oppTeam = CultureInfo.CurrentCulture.TextInfo.ToLower(oppTeam);
        oppTeam = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(oppTeam);

        string message = string.Empty; 

        // The message is chosen from the local goal counts, not from the server's result.
        if(match.playerNumGoals > match.opponentNumGoals)
        {
            message = StringsStore.retrieve("bragFCpostmatchwinfb");
        }
        else if(match.playerNumGoals  < match.opponentNumGoals)
        {
            message = StringsStore.retrieve("bragFCpostmatchlostfb");
        }
        else
        {
            message = StringsStore.retrieve("bragFCpostmatchdrawfb");
        }
        // Fills the placeholders in the stored text with the opponent team and the two goal
        // counts.
        message = message.Replace("[OPPOSITION TEAM]", oppTeam);
        message = message.Replace("#goals", match.playerNumGoals.ToString());
        message = message.Replace("#oppgoals", match.opponentNumGoals.ToString());

        FacebookManager.instance.postMessage(message,null);
    }

    /// <summary>
    /// Builds the message the same way as the Facebook path, using the Twitter strings.
    /// </summary>
    void onTwitterButtonClicked()
    {
        string oppTeam = SettingsStore.retrieveSetting<string>(SettingsIds.fcOpponentTeam);
        oppTeam = CultureInfo.CurrentCulture.TextInfo.ToLower(oppTeam);
        oppTeam = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(oppTeam);

        string message = string.Empty; 

        if(match.playerNumGoals > match.opponentNumGoals)
        {
            message = StringsStore.retrieve("bragFCpostmatchwintw");
        }
        else if(match.playerNumGoals  < match.opponentNumGoals)
        {
            message = StringsStore.retrieve("bragFCpostmatchlosttw");
        }
        else
        {
            message = StringsStore.retrieve("bragFCpostmatchdrawtw");
        }
        message = message.Replace("[OPPOSITION TEAM]", oppTeam);
        message = message.Replace("#goals", match.playerNumGoals.ToString());
        message = message.Replace("#oppgoals", match.opponentNumGoals.ToString());

        // The 2 s countdown is created only once. countDown is never reset, so later taps start no
        // new countdown and show no new warning.
        if (countDown == null)
        {
            countDown = CountDownToAction.createCountdown(2.0f);
            countDown.onComplete += showWarningOnNoTwitter;
        }
        TwitterManager.postMessage(message);
    }

    /// <summary>
    /// If the app pauses, the countdown's handler is removed, so no warning appears when the
    /// countdown later completes.
    /// </summary>
    void OnApplicationPause(bool justPaused)
    {
        if (countDown != null)
        {
            countDown.onComplete -= showWarningOnNoTwitter;
        }
    }

    /// <summary>
    /// The clock gets the seconds left: an end of 1000 and a now of 940 give 60. After the end the
    /// value is negative and is passed as is.
    /// </summary>
    void Update()
    {
        if (endTime != 0)
        {
            long currTime = StickUtil.getUnixEpochNow();

            long differenceSecs = (endTime - currTime);

            fixtureClock.SetTime(differenceSecs);
        }
    }

    /// <summary>
    /// Unsubscribes first, so it runs once per countdown, and creates a warning only if none is
    /// open.
    /// </summary>
    void showWarningOnNoTwitter()
    {
        if (countDown != null)
        {
            countDown.onComplete -= showWarningOnNoTwitter;
        }
        if (warningOverlay == null)
        {
            warningOverlay = EntityManager.instance.instantiateWarningOkOverlay();
            warningOverlay.init(StringsStore.retrieve("bragTwitterNotInstalled"));
            warningOverlay.onOkButtonClicked += warningOkButtonClicked;
        }
    }
    
    /// <summary>
    /// Clearing the field lets a later warning be created.
    /// </summary>
    void warningOkButtonClicked()
    {
        warningOverlay.onOkButtonClicked -= warningOkButtonClicked;
        Destroy(warningOverlay.gameObject);
        warningOverlay = null;
    }
    
    /// <summary>
    /// The warning is a separately instantiated object, so it is destroyed here when this overlay
    /// is disabled.
    /// </summary>
    public void OnDisable()
    {
        if (warningOverlay != null)
        {
            Destroy(warningOverlay.gameObject);
            warningOverlay = null;
        }
    }

	void onContinueButton()
	{
        // The buttons are off until the exit tween ends, so a second tap starts no second exit.
        setActive(false);
        StartCoroutine(continueCR());
	}
    
    /// <summary>
    /// Waits for the whole slide-out before handing control back.
    /// </summary>
    IEnumerator continueCR()
    {
        yield return StartCoroutine(tweenOut());
        onContinueButtonClick();
    }
    
    /// <summary>
    /// All six panels start together at time 0 and move to their cached positions. The flow is
    /// destroyed once it completes, and only then is the background faded in.
    /// </summary>
    public IEnumerator tweenIn()
    {
        GoTweenFlow flow = new GoTweenFlow();

        flow.insert(0.0f, createPosTween(headingLogoObject.transform, headingLogoObjectPos));
        flow.insert(0.0f, createPosTween(headingTextObject.transform, headingTextObjectPos));
        flow.insert(0.0f, createPosTween(socialBoxObject.transform, socialBoxObjectPos));
        flow.insert(0.0f, createPosTween(scoreBoxObject.transform, scoreBoxObjectPos));
        flow.insert(0.0f, createPosTween(infoBoxObject.transform, infoBoxObjectPos));
        flow.insert(0.0f, createPosTween(continueButtonObject.transform, continueButtonObjectPos));

        flow.play();

        while (flow.state != GoTweenState.Complete)
        {
            yield return null;
        }
        
        flow.destroy();

        App.instance.fadeInBackground(true, true);
    }
    
    /// <summary>
    /// Slides four panels out from where they are now. The heading logo and heading text are not
    /// moved, and the continue button leaves to the right rather than to the bottom.
    /// </summary>
    public IEnumerator tweenOut()
    {
        GoTweenFlow flow = new GoTweenFlow();

        flow.insert(0.0f, createPosTween(socialBoxObject.transform, TweenHelper.getTargetPosition(socialBoxObject.transform.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X)));
        flow.insert(0.0f, createPosTween(scoreBoxObject.transform, TweenHelper.getTargetPosition(scoreBoxObject.transform.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X)));
        flow.insert(0.0f, createPosTween(infoBoxObject.transform, TweenHelper.getTargetPosition(infoBoxObject.transform.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X)));
        flow.insert(0.0f, createPosTween(continueButtonObject.transform, TweenHelper.getTargetPosition(continueButtonObject.transform.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X)));
        
        flow.play();

        while (flow.state != GoTweenState.Complete)
        {
            yield return null;
        }
        
        flow.destroy();
    }
}
