/*
 * Runs the this-week fan challenge ranking board. It loads this week's scores, marks the player's
 * country, counts down to the week's end with a timer and a circle, and awards an achievement when
 * the country is first. It also offers Facebook and Twitter brag buttons and two buttons leading
 * to the last-week and all-time boards. init must run before tweenIn and resets endTime. A
 * successful load sets endTime, and from then on Update redraws the countdown every frame. Goals
 * stored on success feed the brag messages, and warningOverlay keeps at most one warning from this
 * board.
 */
using System.Collections;
using System.Globalization;
using UnityEngine;

public class WorldDomRankingMenuThisWeek : WorldDomRankingMenuBox
{
    //-------------------------------------------------------------------------

    public Transform friendsBox;

    public Transform socialBox;

    public Transform timeBox;

    /// <summary>
    /// Resting positions of the three boxes and both switch buttons, recorded in init and used as
    /// the slide-in targets. They are zero vectors until init runs.
    /// </summary>
    private Vector3 friendsPos;

    private Vector3 socialPos;

    private Vector3 timePos;

    private Vector3 lastWeekPos;

    private Vector3 allTimePos;

    public FanChallengeSocial fanChallengeSocial;

    public WorldDomRankingList wrankingList;

    public TextMesh yourGoalsTitle;

    public TextMesh yourGoalsLabel;

    public TextMesh thisWeekTimer;

    public CountdownCircle countDownCircle;

    public TextMesh daysTitle;

    public TextMesh hrsTitle;

    public TextMesh minsTitle;

    public TextMesh secsTitle;

    public Button lastWeekButton;

    public Button allTimeButton;

    public Button facebookButton;

    public Button twitterButton;

    public GameObject loadingIcon;

    /// <summary>
    /// A new client per retrieveScoreData call. The handlers unsubscribe from the one held here
    /// when they run.
    /// </summary>
    private GarteNoLogin garteNoLogin;

    /// <summary>
    /// End of the current week as delivered by the server, compared against
    /// StickUtil.getUnixEpochNow. 0 means no data yet and keeps Update idle.
    /// </summary>
    private long endTime;

    /// <summary>
    /// Goals from the last successful load, used in the brag text. 0 if none.
    /// </summary>
    private int goals;

    /// <summary>
    /// This board's warning, or null. It is cleared by OK or by disabling the board.
    /// </summary>
    private WarningOkOverlay warningOverlay;

    /// <summary>
    /// Two-second countdown armed by a Twitter tap that raises the not-installed warning if the app
    /// never pauses.
    /// </summary>
    private CountDownToAction countDown;

    //-------------------------------------------------------------------------

    public System.Action onLastWeekButtonClick
    {
        // Reads or replaces the Last week button's click handler, for the owner to wire the
        // switch.
        get
        {
            return this.lastWeekButton.click;
        }
        set
        {
            this.lastWeekButton.click = value;
        }
    }

    public System.Action onAllTimeButtonClick
    {
        // Same for the All time button. Assigning replaces the previous handler.
        get
        {
            return this.allTimeButton.click;
        }
        set
        {
            this.allTimeButton.click = value;
        }
    }

    //-------------------------------------------------------------------------

    private void Update()
    {
        // Idle until a load succeeds, and reset to idle by init.
        if (this.endTime != 0)
        {
            // Time remaining in the units of endTime, which the week length below treats as
            // seconds. It goes negative once the end passes.
            long timeLeft = this.endTime - StickUtil.getUnixEpochNow();

            this.thisWeekTimer.text = StickUtil.formatFanChallengeTime(timeLeft, false);

            // A week is 7 × 24 × 60 × 60 = 604800 seconds. normalTime is the fraction of the week
            // elapsed: with 151200 seconds left, (604800 − 151200) / 604800 = 0.75. It isn't
            // clamped here, so it exceeds 1 after the end and is negative if more than a week
            // remains.
            float seconds = 7f * 24f * 60f * 60f;
            float normalTime = (seconds - timeLeft) / seconds;
            this.countDownCircle.forceUpdate(normalTime);
        }
    }

    public void init()
    {
        // Must run before tweenIn, since it records the slide-in targets. endTime is zeroed so the
        // timer stays blank until fresh data arrives.
        this.fanChallengeSocial.init();
        this.countDownCircle.init(91f, 67f, 100);
        this.endTime = 0;
        this.yourGoalsLabel.text = string.Empty;
        this.thisWeekTimer.text = string.Empty;
        this.yourGoalsTitle.text = StringsStore.retrieve("yourGoals");
        this.lastWeekButton.setText(StringsStore.retrieve("lastWeek"));
        this.allTimeButton.setText(StringsStore.retrieve("allTime"));
        this.daysTitle.text = StringsStore.retrieve("timeDays");
        this.hrsTitle.text = StringsStore.retrieve("timeHours");
        this.minsTitle.text = StringsStore.retrieve("timeMinutes");
        this.secsTitle.text = StringsStore.retrieve("timeSeconds");

        // Handlers are assigned, not added, so a repeated init still posts once per tap.
        this.facebookButton.click = this.onFacebookButtonClicked;
        this.twitterButton.click = this.onTwitterButtonClicked;

        this.friendsPos = this.friendsBox.position;
        this.socialPos = this.socialBox.position;
        this.timePos = this.timeBox.position;
        this.lastWeekPos = this.lastWeekButton.transform.position;
        this.allTimePos = this.allTimeButton.transform.position;
    }

    public void retrieveScoreData()
    {
        // The request is keyed by the stored player id.
        int playerId = SettingsStore.retrieveSetting<int>(SettingsIds.playerId);

        // The handlers are subscribed after the request is issued on the new client.
        this.garteNoLogin = new GarteNoLogin();
        this.garteNoLogin.retrieveThisWeekFanChallengeScoreList(playerId);

        this.garteNoLogin.retrieveFanChallengeScoreListComplete += this.onRetrieveFanChallengeScoreListComplete;
        this.garteNoLogin.retrieveFanChallengeScoreListFailed += this.onRetrieveFanChallengeScoreListFailed;
    }

    private void onRetrieveFanChallengeScoreListComplete(FanChallengeData fanChallengeData)
    {
        // Both handlers are removed so this client can't call the board again.
        this.garteNoLogin.retrieveFanChallengeScoreListComplete -= this.onRetrieveFanChallengeScoreListComplete;
        this.garteNoLogin.retrieveFanChallengeScoreListFailed -= this.onRetrieveFanChallengeScoreListFailed;

        // Hidden here and on failure; a failed load leaves the timer idle.
        this.loadingIcon.SetActive(false);

        // Culture-aware thousand separators with no decimals, e.g. 12345 becomes 12,345 under
        // en-US.
        this.yourGoalsLabel.text = fanChallengeData.goals.ToString("N0", CultureInfo.CurrentCulture);

        // Setting endTime here is what starts the per-frame countdown in Update.
        this.endTime = fanChallengeData.endTime;
        this.goals = fanChallengeData.goals;

        // rankPosition is the 1-based index of the first entry matching the player's country
        // exactly. A match at index 4 gives 5, and no match leaves 0.
        int rankPosition = 0;
        int scoreLength = fanChallengeData.scores.Length;
        string playersCountry = SettingsStore.retrieveSetting<string>(SettingsIds.country);

        for (int i = 0; i < scoreLength; i++)
        {
            if (fanChallengeData.scores[i].country.Equals(playersCountry))
            {
                // The achievement test reads the entry's own position field, not its index. It is
                // reported on every successful load in which the country holds position 1.
                if (fanChallengeData.scores[i].position == 1)
                {
                    SSAchievementManager.instance.updateAchievement(AchievementIds.worldBeaters, 100f);
                }

                rankPosition = i + 1;
                break;
            }
        }

        // Hands every score and the rank to mark to the list.
        this.wrankingList.init(fanChallengeData.scores, rankPosition);
    }

    private void onRetrieveFanChallengeScoreListFailed()
    {
        this.garteNoLogin.retrieveFanChallengeScoreListComplete -= this.onRetrieveFanChallengeScoreListComplete;
        this.garteNoLogin.retrieveFanChallengeScoreListFailed -= this.onRetrieveFanChallengeScoreListFailed;

        this.loadingIcon.SetActive(false);
        // The failure carries no reason, so the player gets the no-network warning. The three
        // boards load together, so a lost connection warns once, from the first board to fail.
        if (this.warningOverlay == null && FindObjectOfType<WarningOkOverlay>() == null)
        {
            this.warningOverlay = MenuManager.instance.instantiateWarningOkOverlay();
            this.warningOverlay.init(StringsStore.retrieve("networkNotConnected"));
            // Tapping OK destroys the overlay and clears the field so a later failure can warn
            // again.
            this.warningOverlay.onOkButtonClicked += this.warningOkButtonClicked;
        }
    }

    private void onFacebookButtonClicked()
    {
        // The country setting is used as the StringsStore key for the team name.
        string teamName = StringsStore.retrieve(SettingsStore.retrieveSetting<string>(SettingsIds.country));
        // ToTitleCase leaves all-capital words as they are, so lowercasing first turns "BRAZIL"
        // into "Brazil".
        teamName = CultureInfo.CurrentCulture.TextInfo.ToLower(teamName);
        teamName = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(teamName);

        string message = StringsStore.retrieve("bragFCfbthisweek");
        // Placeholders are replaced literally. Goals use plain ToString, so 12345 stays 12345 with
        // no separators.
        message = message.Replace("#goals", this.goals.ToString());
        message = message.Replace("#team", teamName);

        FacebookManager.instance.postMessage(message, null);
    }

    /// <summary>
    /// Same message steps with the this-week Twitter string, plus a hashtag for world dom teams. It
    /// then arms the not-installed check and posts.
    /// </summary>
    private void onTwitterButtonClicked()
    {
        string teamName = StringsStore.retrieve(SettingsStore.retrieveSetting<string>(SettingsIds.country));
        teamName = CultureInfo.CurrentCulture.TextInfo.ToLower(teamName);
        teamName = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(teamName);

        string message = StringsStore.retrieve("bragFCtwthisweek");
        message = message.Replace("#goals", this.goals.ToString());
        message = message.Replace("#team", teamName);

        // world dom team has an alias so we look it up for the hashtag
        if (MatchesStore.isWorldDomTeam(SettingsStore.retrieveSetting<string>(SettingsIds.country)))
        {
            // Appends a space, '#', and the team record's shortName.
            message += " #" + TeamsStore.retrieveTeamById(SettingsStore.retrieveSetting<string>(SettingsIds.country)).shortName;
        }

        // Created only while the field is null, and nothing here resets it, so only the first tap
        // arms the countdown.
        if (this.countDown == null)
        {
            this.countDown = CountDownToAction.createCountdown(2f);
            this.countDown.onComplete += this.showWarningOnNoTwitter;
        }

        TwitterManager.postMessage(message);
    }

    /// <summary>
    /// Any pause, whatever justPaused is, removes the handler. Going to the Twitter app therefore
    /// prevents the not-installed warning.
    /// </summary>
    private void OnApplicationPause(bool justPaused)
    {
        if (this.countDown != null)
        {
            this.countDown.onComplete -= this.showWarningOnNoTwitter;
        }
    }

    /// <summary>
    /// Fires when the countdown ends without a pause. It unsubscribes itself so it runs once and
    /// opens the warning only if this board has none open.
    /// </summary>
    private void showWarningOnNoTwitter()
    {
        if (this.countDown != null)
        {
            this.countDown.onComplete -= this.showWarningOnNoTwitter;
        }

        if (this.warningOverlay == null)
        {
            this.warningOverlay = MenuManager.instance.instantiateWarningOkOverlay();
            this.warningOverlay.init(StringsStore.retrieve("bragTwitterNotInstalled"));
            this.warningOverlay.onOkButtonClicked += this.warningOkButtonClicked;
        }
    }

    /// <summary>
    /// Shared OK handler: it unsubscribes, destroys the overlay and nulls the field so the next
    /// warning can open.
    /// </summary>
    private void warningOkButtonClicked()
    {
        this.warningOverlay.onOkButtonClicked -= this.warningOkButtonClicked;
        Destroy(this.warningOverlay.gameObject);
        this.warningOverlay = null;
    }

    /// <summary>
    /// Destroys an open warning when the board is disabled, so it doesn't outlive the board on
    /// screen.
    /// </summary>
    public void OnDisable()
    {
        if (this.warningOverlay != null)
        {
            Destroy(this.warningOverlay.gameObject);
            this.warningOverlay = null;
        }
    }

    //-------------------------------------------------------------------------

    public override IEnumerator tweenIn()
    {
        // Each element jumps to TweenHelper's edge target on one axis. Friends go to the top,
        // social left, time right, and both switch buttons to the bottom.
        this.friendsBox.position = TweenHelper.getTargetPosition(this.friendsBox.position, TweenHelper.instance.top, TweenHelper.TargetType.JUST_Y);
        this.socialBox.position = TweenHelper.getTargetPosition(this.socialBox.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X);
        this.timeBox.position = TweenHelper.getTargetPosition(this.timeBox.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X);
        this.lastWeekButton.transform.position = TweenHelper.getTargetPosition(this.lastWeekButton.transform.position, TweenHelper.instance.bottom, TweenHelper.TargetType.JUST_Y);
        this.allTimeButton.transform.position = TweenHelper.getTargetPosition(this.allTimeButton.transform.position, TweenHelper.instance.bottom, TweenHelper.TargetType.JUST_Y);

        // Starts in seconds are friends 0, time 0.05, social 0.1, and both buttons together at
        // 0.2. Each returns to its recorded position.
        GoTweenFlow flow = new GoTweenFlow();
        flow.insert(0f, StickUtil.createPosTween(this.friendsBox, this.friendsPos));
        flow.insert(0.1f, StickUtil.createPosTween(this.socialBox, this.socialPos));
        flow.insert(0.05f, StickUtil.createPosTween(this.timeBox, this.timePos));
        flow.insert(0.2f, StickUtil.createPosTween(this.lastWeekButton.transform, this.lastWeekPos));
        flow.insert(0.2f, StickUtil.createPosTween(this.allTimeButton.transform, this.allTimePos));

        flow.play();
        // Yields frame by frame until the flow completes, so callers resume after the last element
        // lands, then destroys the flow.
        while (flow.state != GoTweenState.Complete)
        {
            yield return null;
        }

        flow.destroy();
    }

    public override IEnumerator tweenOut()
    {
        // The list is deactivated before the slide out, and nothing in this class turns it back
        // on.
        this.wrankingList.gameObject.SetActive(false);

        // Targets come from the current positions. Social leaves at 0.05 s, time at 0.1 s, both
        // buttons at 0.2 s, and friends last at 0.25 s.
        GoTweenFlow flow = new GoTweenFlow();
        flow.insert(0.05f, StickUtil.createPosTween(this.socialBox, TweenHelper.getTargetPosition(this.socialBox.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X)));
        flow.insert(0.1f, StickUtil.createPosTween(this.timeBox, TweenHelper.getTargetPosition(this.timeBox.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X)));
        flow.insert(0.2f, StickUtil.createPosTween(this.lastWeekButton.transform, TweenHelper.getTargetPosition(this.lastWeekButton.transform.position, TweenHelper.instance.bottom, TweenHelper.TargetType.JUST_Y)));
        flow.insert(0.2f, StickUtil.createPosTween(this.allTimeButton.transform, TweenHelper.getTargetPosition(this.allTimeButton.transform.position, TweenHelper.instance.bottom, TweenHelper.TargetType.JUST_Y)));
        flow.insert(0.25f, StickUtil.createPosTween(this.friendsBox, TweenHelper.getTargetPosition(this.friendsBox.position, TweenHelper.instance.top, TweenHelper.TargetType.JUST_Y)));

        flow.play();
        while (flow.state != GoTweenState.Complete)
        {
            yield return null;
        }

        flow.destroy();
    }
}
