/*
 * Results screen after a time attack match. It shows score, goals, time played and the stored
 * player name, plus global, regional and friends ranks fetched through one GarteNoLogin instance.
 * Awake records each animated element's resting position and moves it offscreen; tweenIn, started
 * at the end of init, slides the elements back, and tweenOut sends them away. Each navigation
 * handler removes itself when used, and OnEnable and OnDisable keep those subscriptions balanced
 * as the screen is shown and hidden. init also counts plays and may open a rating prompt, and the
 * Twitter button arms a countdown that shows a warning about Twitter not being installed unless
 * the app pauses first.
 */
#pragma warning disable 1591
using UnityEngine;
using System;
using System.Collections;
using System.Globalization;

public class AllStarPostMatchOverlay : Menu {

    /// <summary>
    /// This property and the continue one read and write the button's click delegate directly, so
    /// setting either replaces every handler on that button.
    /// </summary>
    public System.Action onReplayButtonClick {
        get {
            return replayButton.click;
        }

        set {
            replayButton.click = value;
        }
    }

    public System.Action onContinueButtonClick {
        get {
            return continueButton.click;
        }

        set {
            continueButton.click = value;
        }
    }

    public TimeAttackFriendList timeAttackFriendList;
    public TextMesh newBestTitle, scoreTitle, goalsTitle, timeTitle, scoreLabel, goalsLabel, timeLabel, findFriendsTitle;
    public Button replayButton, continueButton, facebookButton, twitterButton, nationalScoresButton, globalScoresButton, findFriendsButton, friendsScoresButton;
    public TextMesh nameField, scoreField, friendsRank, nationalTitle, nationalRank, globalRank;
    public GameObject Avatar;
    /// <summary>
    /// Kept so the share buttons can format this match's score.
    /// </summary>
    private Match match;
    private GarteNoLogin garteNoLogin;
    private WarningOkOverlay warningOverlay;
    private RatingOverlay ratingOverlay;

    /// <summary>
    /// Resting positions recorded in Awake; tweenIn animates the elements back to them.
    /// </summary>
    private Vector3 continuePos, replayPos, headerLogoPos, headerTextPos, infoBoxPos;

    public Transform headerLogo, headerText, infoBoxes;

    /// <summary>
    /// Created only on the first Twitter tap and never cleared, so later taps post without arming a
    /// new warning.
    /// </summary>
    private CountDownToAction countDown;

    /// <summary>
    /// The resting positions must be captured before the elements move offscreen, because tweenIn
    /// returns them to these values. The header logo and buttons start past the right edge, the
    /// header text past the left and the info boxes above the top, and base.Awake runs last.
    /// </summary>
    protected override void Awake() {
        continuePos = continueButton.transform.position;
        replayPos = replayButton.transform.position;
        headerLogoPos = headerLogo.position;
        headerTextPos = headerText.position;
        infoBoxPos = infoBoxes.position;

        headerLogo.position = TweenHelper.getTargetPosition(headerLogo.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X);
        headerText.position = TweenHelper.getTargetPosition(headerText.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X);
        infoBoxes.position = TweenHelper.getTargetPosition(infoBoxes.position, TweenHelper.instance.top, TweenHelper.TargetType.JUST_Y);

        continueButton.transform.position = TweenHelper.getTargetPosition(continueButton.transform.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X);
        replayButton.transform.position = TweenHelper.getTargetPosition(replayButton.transform.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X);
        base.Awake();
    }

    public void init(Match match, bool isBest) {
        App.instance.pushPostMatchMenu(this);
        this.match = match;
        // isBest picks the heading and also gates the rating prompt below.
        if (isBest) {
            newBestTitle.text = StringsStore.retrieve("newBest");
        } else {
            newBestTitle.text = StringsStore.retrieve("wellDone");
        }

        scoreTitle.text = StringsStore.retrieve("score") + ":";
        goalsTitle.text = StringsStore.retrieve("goals") + ":";
        timeTitle.text = StringsStore.retrieve("timePlayed") + ":";
        scoreLabel.text = match.playerScore.ToString("N0", CultureInfo.CurrentCulture);
        goalsLabel.text = match.playerNumGoals.ToString("N0", CultureInfo.CurrentCulture);
        timeLabel.text = StickUtil.formatTime(match.totalTime);
        nameField.text = SettingsStore.retrieveSetting<string>(SettingsIds.playerFullName);

        replayButton.setText(StringsStore.retrieve("replay"));
        continueButton.setText(StringsStore.retrieve("continue"));

        facebookButton.click += onFacebookButtonClicked;
        twitterButton.click += onTwitterButtonClicked;
        // OnEnable has subscribed these already, so each is removed first to stay subscribed once.
        nationalScoresButton.click -= onNationalScoresClicked;
        nationalScoresButton.click += onNationalScoresClicked;
        globalScoresButton.click -= onGlobalScoresClicked;
        globalScoresButton.click += onGlobalScoresClicked;
        friendsScoresButton.click -= onFriendsScoresClicked;
        friendsScoresButton.click += onFriendsScoresClicked;

        // Both requests use the GarteNoLogin that retrieveScoreData creates, so retrieveScoreData
        // has to run first.
        retrieveScoreData();
        populateFriendsList();

        // The play count is incremented and saved on every init, before the rating check reads it.
        int timeAttackPlayedTimes = SettingsStore.retrieveSetting<int>(SettingsIds.timeAttackPlayedTimes)  + 1 ;
        SettingsStore.storeSetting(SettingsIds.timeAttackPlayedTimes, timeAttackPlayedTimes);
        bool showRating = false;

        // The prompt is considered only on a new best, when the game is not yet rated and remote
        // config enables it.
        if(!SettingsStore.retrieveSetting<bool>(SettingsIds.hasRatedGame) && ConfigStore.retrieveConfig<bool>(ConfigIds.showRatingPrompt) && isBest) {
            int notRatedTimes = SettingsStore.retrieveSetting<int>(SettingsIds.hasNotRatedGameTimes);

            int ratingAfterPlays;
            // Each "not now" moves to the next threshold; after three declines ratingAfterPlays
            // is -1 and the prompt never shows again. For example, with a first threshold of 5,
            // the prompt first appears on a new best at the fifth play or later.
            if (notRatedTimes == 0) {
                ratingAfterPlays = ConfigStore.retrieveConfig<int>(ConfigIds.rating1TimeAttackAfterPlays);
            } else if (notRatedTimes == 1) {
                ratingAfterPlays = ConfigStore.retrieveConfig<int>(ConfigIds.rating2TimeAttackAfterPlays);
            } else if (notRatedTimes == 2) {
                ratingAfterPlays = ConfigStore.retrieveConfig<int>(ConfigIds.rating3TimeAttackAfterPlays);
            } else {
                ratingAfterPlays = -1;
            }


            // The ratingAfterPlays >= 0 test keeps the -1 sentinel from matching, since a count of
            // 1 or more would otherwise pass against it.
            if (timeAttackPlayedTimes >= ratingAfterPlays && ratingAfterPlays >= 0) {
                showRating = true;
            }
        }

        if (showRating == true) {
            showRatingOverlay();
        }

        // The tween starts even when the rating prompt is up; showRatingOverlay has already
        // disabled the main buttons.
        StartCoroutine(tweenIn());
    }

    /// <summary>
    /// Only the four main action buttons are toggled; the score-table and find-friends buttons are
    /// not.
    /// </summary>
    private void setElementsActive(bool isActive) {
        replayButton.setEnabled(isActive);
        continueButton.setEnabled(isActive);
        facebookButton.setEnabled(isActive);
        twitterButton.setEnabled(isActive);
    }

    private void retrieveScoreData() {
        int playerId = SettingsStore.retrieveSetting<int>(SettingsIds.playerId);

        // A new instance is made on each init and is also used by populateFriendsList.
        garteNoLogin = new GarteNoLogin();
        garteNoLogin.retrieveTimeAttackScoreList(playerId);
        garteNoLogin.retrieveTimeAttackListComplete += onRetrieveTimeAttackScoreListComplete;
        garteNoLogin.retrieveTimeAttackListFailed += onRetrieveTimeAttackScoreListFailed;


    }

    private void populateFriendsList() {

        garteNoLogin.retrieveFollowedFriendListComplete += onRetrieveFriendListComplete;
        garteNoLogin.retrieveFollowedFriendListFailed += onRetrieveFriendListFailed;
        garteNoLogin.retrieveFollowedFriendList(SettingsStore.retrieveSetting<int>(SettingsIds.playerId));

    }

    /// <summary>
    /// The handlers detach themselves on either outcome, so each request is handled once.
    /// </summary>
    private void onRetrieveFriendListComplete(UserData[] userData) {
        garteNoLogin.retrieveFollowedFriendListComplete -= onRetrieveFriendListComplete;
        garteNoLogin.retrieveFollowedFriendListFailed -= onRetrieveFriendListFailed;

        // With no followed friends, a find-friends button replaces the friends-scores button. Its
        // handler is removed before being added so it stays subscribed once even if OnEnable
        // already added it.
        if (userData.Length == 0) {

            findFriendsButton.gameObject.SetActive(true);
            findFriendsTitle.text = StringsStore.retrieve("findFriends");
            findFriendsButton.click -= onAddMoreFriendsButtonClicked;
            findFriendsButton.click += onAddMoreFriendsButtonClicked;
            friendsScoresButton.gameObject.SetActive(false);

        } else {

            friendsScoresButton.gameObject.SetActive(true);
            findFriendsButton.gameObject.SetActive(false);

        }

    }

    private void onRetrieveFriendListFailed() {
        garteNoLogin.retrieveFollowedFriendListComplete -= onRetrieveFriendListComplete;
        garteNoLogin.retrieveFollowedFriendListFailed -= onRetrieveFriendListFailed;
        // On failure only find-friends is hidden; friendsScoresButton is left as it was.
        findFriendsButton.gameObject.SetActive(false);

    }

    private void onAddMoreFriendsButtonClicked() {
        // Ignored while a tween runs. After a real click the handler removes itself, and OnEnable
        // adds it back the next time the screen is shown.
        if (!tweening) {
            findFriendsButton.click -= onAddMoreFriendsButtonClicked;
            App.instance.showFriendsMenu(LoginPlatform.None);
        }
    }

    private void showRatingOverlay() {
        setElementsActive(false);
        ratingOverlay = MenuManager.instance.instantiateRatingOverlay();
        ratingOverlay.initWithBlackout();
        ratingOverlay.onNotNowButtonClicked += onNotNowButtonClick;
        ratingOverlay.onRateGameButtonClicked += onRateGameButtonClick;

    }

    private void onNotNowButtonClick() {
        // Each decline raises the stored count, which moves init to the next threshold at the next
        // prompt check.
        int hasNotRatedGameTimes = SettingsStore.retrieveSetting<int>(SettingsIds.hasNotRatedGameTimes) ;
        SettingsStore.storeSetting(SettingsIds.hasNotRatedGameTimes, hasNotRatedGameTimes + 1);

        ratingOverlay.onNotNowButtonClicked -= onNotNowButtonClick;
        ratingOverlay.onRateGameButtonClicked -= onRateGameButtonClick;
        setElementsActive(true);
        Destroy(ratingOverlay.gameObject);
    }

    private void onRateGameButtonClick() {
        ratingOverlay.onNotNowButtonClicked -= onNotNowButtonClick;
        ratingOverlay.onRateGameButtonClicked -= onRateGameButtonClick;
        StickUtil.linkOutToRateApp();
        setElementsActive(true);
        Destroy(ratingOverlay.gameObject);
    }

    private void onRetrieveTimeAttackScoreListComplete(TimeAttackSummaryScoreData scoreData) {
        garteNoLogin.retrieveTimeAttackListComplete -= onRetrieveTimeAttackScoreListComplete;
        garteNoLogin.retrieveTimeAttackListFailed -= onRetrieveTimeAttackScoreListFailed;

        // Shown with plain ToString, unlike the culture-formatted match score.
        scoreField.text = scoreData.score.ToString();
        if (scoreData.region != null) {
            nationalTitle.text = scoreData.region.ToUpper();
        }

        // A rank of 0 means no rank, so the matching table button is hidden and a dash is shown.
        // For example, regionRank 0 hides nationalScoresButton while globalRank 12 shows "12".
        if (scoreData.globalRank == 0) {
            globalScoresButton.gameObject.SetActive(false);
            globalRank.text = "-";
        } else {
            globalRank.text =scoreData.globalRank.ToString();
        }
        if (scoreData.regionRank == 0) {
            nationalScoresButton.gameObject.SetActive(false);
            nationalRank.text = "-";
        } else {
            nationalRank.text = scoreData.regionRank.ToString();
        }
        if (scoreData.followingRank == 0) {
            friendsScoresButton.gameObject.SetActive(false);
            friendsRank.text = "-";
        } else {
            friendsRank.text = scoreData.followingRank.ToString();
        }
    }

    /// <summary>
    /// On failure the rank fields keep whatever they showed before.
    /// </summary>
    private void onRetrieveTimeAttackScoreListFailed() {
        garteNoLogin.retrieveTimeAttackListComplete -= onRetrieveTimeAttackScoreListComplete;
        garteNoLogin.retrieveTimeAttackListFailed -= onRetrieveTimeAttackScoreListFailed;
    }

    private void onFacebookButtonClicked() {
        string facebookText = StringsStore.retrieve("bragTAfb");
        // The "#score" placeholder gets the culture-formatted score, so 12345 becomes "12,345" in
        // an English culture.
        facebookText = facebookText.Replace("#score", match.playerScore.ToString("N0", CultureInfo.CurrentCulture));
        FacebookManager.instance.postMessage(facebookText);
    }

    private void onTwitterButtonClicked() {
        string tweetText = StringsStore.retrieve("bragTAtw");
        tweetText = tweetText.Replace("#score", match.playerScore.ToString("N0", CultureInfo.CurrentCulture));
        // A hashtag with the team's short name is appended only when MatchesStore.isWorldDomTeam
        // accepts the stored country.
        if (MatchesStore.isWorldDomTeam(SettingsStore.retrieveSetting<string>(SettingsIds.country))) {
            tweetText = tweetText + " #" + TeamsStore.retrieveTeamById(SettingsStore.retrieveSetting<string>(SettingsIds.country)).shortName;
        }

        if (countDown == null) {
            // If the app pauses before this 2-second countdown completes, OnApplicationPause
            // detaches the handler and no warning appears.
            countDown = CountDownToAction.createCountdown(2f);
            countDown.onComplete += showWarningOnNoTwitter;
        }

        TwitterManager.postMessage(tweetText);
    }

    private void onFriendsScoresClicked() {
        if (!tweening) {
            friendsScoresButton.click -= onFriendsScoresClicked;
            App.instance.showTimeAttackScoresMenu(TimeAttackScoresMenu.TimeAttackTable.following);
        }
    }

    private void onNationalScoresClicked() {
        if (!tweening) {
            nationalScoresButton.click -= onNationalScoresClicked;
            App.instance.showTimeAttackScoresMenu(TimeAttackScoresMenu.TimeAttackTable.regional);
        }
    }

    private void onGlobalScoresClicked() {
        if (!tweening) {
            globalScoresButton.click -= onGlobalScoresClicked;
            App.instance.showTimeAttackScoresMenu(TimeAttackScoresMenu.TimeAttackTable.global);
        }
    }

    /// <summary>
    /// Runs on both pause and resume and detaches the handler either way.
    /// </summary>
    private void OnApplicationPause(bool justPaused) {
        if (countDown != null) {
            countDown.onComplete -= showWarningOnNoTwitter;
        }
    }

    private void showWarningOnNoTwitter() {
        if (countDown != null) {
            countDown.onComplete -= showWarningOnNoTwitter;
        }

        // Prevents a second warning from stacking over one that is already open.
        if (warningOverlay == null) {
            warningOverlay = EntityManager.instance.instantiateWarningOkOverlay();
            warningOverlay.init(StringsStore.retrieve("bragTwitterNotInstalled"));
            warningOverlay.onOkButtonClicked += warningOkButtonClicked;
        }
    }

    private void warningOkButtonClicked() {
        warningOverlay.onOkButtonClicked -= warningOkButtonClicked;
        Destroy(warningOverlay.gameObject);
        // Cleared so a later tap can open a fresh warning and OnDisable does not destroy this one
        // again.
        warningOverlay = null;
    }

    /// <summary>
    /// Any open warning is removed when the screen is hidden so it cannot outlive it, and so are
    /// the navigation handlers that OnEnable adds.
    /// </summary>
    public void OnDisable() {
        if (warningOverlay != null) {
            Destroy(warningOverlay.gameObject);
            warningOverlay = null;
        }
        friendsScoresButton.click -= onFriendsScoresClicked;
        nationalScoresButton.click -= onNationalScoresClicked;
        globalScoresButton.click -= onGlobalScoresClicked;
        findFriendsButton.click -= onAddMoreFriendsButtonClicked;
    }

    /// <summary>
    /// Adds the navigation handlers back each time the screen is shown, because each handler
    /// removes itself after one use and OnDisable removes the rest.
    /// </summary>
    public void OnEnable() {
        friendsScoresButton.click += onFriendsScoresClicked;
        nationalScoresButton.click += onNationalScoresClicked;
        globalScoresButton.click += onGlobalScoresClicked;
        findFriendsButton.click += onAddMoreFriendsButtonClicked;
    }

    /// <summary>
    /// The tweening flag blocks the navigation handlers until the flow completes. The delays
    /// stagger the elements: info boxes and continue at 0, replay at 0.1 and both header parts at
    /// 0.3 seconds. The background fades in only after the flow finishes.
    /// </summary>
    public override IEnumerator tweenIn() {
        tweening = true;

        GoTweenFlow flow = new GoTweenFlow();

        flow.insert(0f, createPosTween(infoBoxes, infoBoxPos));
        flow.insert(0.3f, createPosTween(headerLogo, headerLogoPos));
        flow.insert(0.3f, createPosTween(headerText, headerTextPos));
        flow.insert(0f, createPosTween(continueButton.transform, continuePos));
        flow.insert(0.1f, createPosTween(replayButton.transform, replayPos));


        flow.play();
        // Polls once per frame until the flow reports Complete, then destroys it.
        while (flow.state != GoTweenState.Complete) {
            yield return null;
        }
        flow.destroy();

        tweening = false;
        App.instance.fadeInBackground(true, false);
    }

    /// <summary>
    /// Exit targets are computed from current positions. Continue leaves to the left even though it
    /// entered from the right, and the info boxes move last, at 0.2 seconds.
    /// </summary>
    public override IEnumerator tweenOut() {
        tweening = true;

        GoTweenFlow flow = new GoTweenFlow();

        flow.insert(0f, createPosTween(headerLogo, TweenHelper.getTargetPosition(headerLogo.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X)));
        flow.insert(0f, createPosTween(headerText, TweenHelper.getTargetPosition(headerText.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X)));

        flow.insert(0.15f, createPosTween(continueButton.transform, TweenHelper.getTargetPosition(continueButton.transform.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X)));
        flow.insert(0.15f, createPosTween(replayButton.transform, TweenHelper.getTargetPosition(replayButton.transform.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X)));

        flow.insert(0.2f, createPosTween(infoBoxes, TweenHelper.getTargetPosition(infoBoxes.position, TweenHelper.instance.top, TweenHelper.TargetType.JUST_Y)));

        flow.play();
        while (flow.state != GoTweenState.Complete) {
            yield return null;
        }
        flow.destroy();
        tweening = false;
    }
}
