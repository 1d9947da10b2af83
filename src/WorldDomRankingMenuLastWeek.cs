/*
 * Runs the last-week fan challenge ranking board, following the same flow as the all-time board
 * against the last-week score list and brag strings. init has to come first: it records the
 * resting positions that tweenIn returns to and wires the brag buttons. retrieveScoreData issues
 * the request; the success handler fills the goals and the rank list, and the failure handler
 * raises a no-network warning. Both handlers unhook from the client. The goals kept on success go
 * into the Facebook and Twitter messages. warningOverlay holds at most one warning from this board
 * at a time.
 */
using System.Collections;
using System.Globalization;
using UnityEngine;

public class WorldDomRankingMenuLastWeek : WorldDomRankingMenuBox
{
    //-------------------------------------------------------------------------

    public Transform friendsBox;

    public Transform socialBox;

    public Transform timeBox;

    /// <summary>
    /// Slide-in targets for the three boxes and the This week button, captured by init. They are
    /// zero vectors until init runs.
    /// </summary>
    private Vector3 friendsPos;

    private Vector3 socialPos;

    private Vector3 timePos;

    private Vector3 thisWeekButtonPos;

    public FanChallengeSocial fanChallengeSocial;

    public WorldDomRankingList wrankingList;

    public TextMesh yourGoalsTitle;

    public TextMesh yourGoalsLabel;

    public TextMesh lastWeekTitle;

    public Button thisWeekButton;

    public Button facebookButton;

    public Button twitterButton;

    public GameObject loadingIcon;

    /// <summary>
    /// Replaced on every retrieveScoreData call. The handlers detach from the client this field
    /// holds when they run.
    /// </summary>
    private GarteNoLogin garteNoLogin;

    /// <summary>
    /// Last loaded goal count for the brag text. It is 0 before any successful load.
    /// </summary>
    private int goals;

    /// <summary>
    /// This board's open warning, or null. OK or disabling the board clears it so another can
    /// appear.
    /// </summary>
    private WarningOkOverlay warningOverlay;

    /// <summary>
    /// Two-second timer started on a Twitter tap. It is used to tell the player Twitter is missing
    /// when the app never pauses.
    /// </summary>
    private CountDownToAction countDown;

    //-------------------------------------------------------------------------

    public System.Action onThisWeekButtonClick
    {
        // Forwards to the This week button's click handler. Setting it replaces any previous
        // handler.
        get
        {
            return this.thisWeekButton.click;
        }
        set
        {
            this.thisWeekButton.click = value;
        }
    }

    //-------------------------------------------------------------------------

    public void init()
    {
        // Call before tweenIn, since the positions recorded here are where the boxes slide back
        // to. The goals label is blank until data arrives.
        this.fanChallengeSocial.init();
        this.yourGoalsLabel.text = string.Empty;
        this.yourGoalsTitle.text = StringsStore.retrieve("yourGoals");
        this.lastWeekTitle.text = StringsStore.retrieve("lastWeek");
        this.thisWeekButton.setText(StringsStore.retrieve("thisWeek"));
        this.friendsPos = this.friendsBox.position;
        this.socialPos = this.socialBox.position;
        this.timePos = this.timeBox.position;
        this.thisWeekButtonPos = this.thisWeekButton.transform.position;

        // Handlers are assigned, not added, so a repeated init still posts once per tap.
        this.facebookButton.click = this.onFacebookButtonClicked;
        this.twitterButton.click = this.onTwitterButtonClicked;
    }

    public void retrieveScoreData()
    {
        // The request is made for the stored player id.
        int playerId = SettingsStore.retrieveSetting<int>(SettingsIds.playerId);

        // Subscriptions are added after the request call on the freshly made client.
        this.garteNoLogin = new GarteNoLogin();
        this.garteNoLogin.retrieveLastWeekFanChallengeScoreList(playerId);

        this.garteNoLogin.retrieveFanChallengeScoreListComplete += this.onRetrieveFanChallengeScoreListComplete;
        this.garteNoLogin.retrieveFanChallengeScoreListFailed += this.onRetrieveFanChallengeScoreListFailed;
    }

    private void onRetrieveFanChallengeScoreListComplete(FanChallengeData fanChallengeData)
    {
        // Removing both handlers means this client can't reach the board again.
        this.garteNoLogin.retrieveFanChallengeScoreListComplete -= this.onRetrieveFanChallengeScoreListComplete;
        this.garteNoLogin.retrieveFanChallengeScoreListFailed -= this.onRetrieveFanChallengeScoreListFailed;

        // Also hidden on failure, where the list stays empty.
        this.loadingIcon.SetActive(false);

        // Shown with culture-aware thousand separators and no decimals, e.g. 5000 becomes 5,000
        // under en-US.
        this.yourGoalsLabel.text = fanChallengeData.goals.ToString("N0", CultureInfo.CurrentCulture);
        this.goals = fanChallengeData.goals;

        // 1-based rank of the first score whose country matches the player's setting exactly. A
        // hit at index 0 gives 1, and no hit leaves 0.
        int rankPosition = 0;
        int scoreLength = fanChallengeData.scores.Length;
        string playersCountry = SettingsStore.retrieveSetting<string>(SettingsIds.country);

        for (int i = 0; i < scoreLength; i++)
        {
            if (fanChallengeData.scores[i].country.Equals(playersCountry))
            {
                rankPosition = i + 1;
                break;
            }
        }

        // Passes every score plus the rank to mark to the list.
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
            // The OK handler destroys this overlay and nulls the field.
            this.warningOverlay.onOkButtonClicked += this.warningOkButtonClicked;
        }
    }

    private void onFacebookButtonClicked()
    {
        // The country setting is also the StringsStore key for the team name.
        string teamName = StringsStore.retrieve(SettingsStore.retrieveSetting<string>(SettingsIds.country));
        // ToTitleCase doesn't change words that are all capitals, so lowering first turns
        // "ENGLAND" into "England".
        teamName = CultureInfo.CurrentCulture.TextInfo.ToLower(teamName);
        teamName = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(teamName);

        string message = StringsStore.retrieve("bragFCfblastweek");
        // Literal placeholder swaps. Goals use plain ToString, so 5000 stays 5000 with no
        // separator, unlike the label.
        message = message.Replace("#goals", this.goals.ToString());
        message = message.Replace("#team", teamName);

        FacebookManager.instance.postMessage(message, null);
    }

    /// <summary>
    /// Same message steps with the Twitter string, plus a hashtag for world dom teams. It then arms
    /// the not-installed countdown and posts.
    /// </summary>
    private void onTwitterButtonClicked()
    {
        string teamName = StringsStore.retrieve(SettingsStore.retrieveSetting<string>(SettingsIds.country));
        teamName = CultureInfo.CurrentCulture.TextInfo.ToLower(teamName);
        teamName = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(teamName);

        string message = StringsStore.retrieve("bragFCtwlastweek");
        message = message.Replace("#goals", this.goals.ToString());
        message = message.Replace("#team", teamName);

        // world dom team has an alias so we look it up for the hashtag
        if (MatchesStore.isWorldDomTeam(SettingsStore.retrieveSetting<string>(SettingsIds.country)))
        {
            // Appends a space, '#', and the team's shortName.
            message += " #" + TeamsStore.retrieveTeamById(SettingsStore.retrieveSetting<string>(SettingsIds.country)).shortName;
        }

        // The countdown is made only while the field is null, and nothing here resets it, so only
        // the first tap arms it.
        if (this.countDown == null)
        {
            this.countDown = CountDownToAction.createCountdown(2f);
            this.countDown.onComplete += this.showWarningOnNoTwitter;
        }

        TwitterManager.postMessage(message);
    }

    /// <summary>
    /// Any pause event drops the countdown handler, whatever justPaused is. Switching to Twitter
    /// thus suppresses the not-installed warning.
    /// </summary>
    private void OnApplicationPause(bool justPaused)
    {
        if (this.countDown != null)
        {
            this.countDown.onComplete -= this.showWarningOnNoTwitter;
        }
    }

    /// <summary>
    /// Called when the countdown finishes without a pause. It unsubscribes itself and opens the
    /// warning only if this board has none, without checking for other overlays in the scene.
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
    /// Closes either warning: it unsubscribes, destroys the overlay and clears the field.
    /// </summary>
    private void warningOkButtonClicked()
    {
        this.warningOverlay.onOkButtonClicked -= this.warningOkButtonClicked;
        Destroy(this.warningOverlay.gameObject);
        this.warningOverlay = null;
    }

    /// <summary>
    /// Removes an open warning together with the board when the board is disabled.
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
        // Moves each element straight to TweenHelper's edge target, changing one axis: friends
        // toward the top, social left, time right, button bottom.
        this.friendsBox.position = TweenHelper.getTargetPosition(this.friendsBox.position, TweenHelper.instance.top, TweenHelper.TargetType.JUST_Y);
        this.socialBox.position = TweenHelper.getTargetPosition(this.socialBox.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X);
        this.timeBox.position = TweenHelper.getTargetPosition(this.timeBox.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X);
        this.thisWeekButton.transform.position = TweenHelper.getTargetPosition(this.thisWeekButton.transform.position, TweenHelper.instance.bottom, TweenHelper.TargetType.JUST_Y);

        // Start times in seconds are friends 0, time 0.05, social 0.1, button 0.2. All head back
        // to their recorded positions.
        GoTweenFlow flow = new GoTweenFlow();
        flow.insert(0f, StickUtil.createPosTween(this.friendsBox, this.friendsPos));
        flow.insert(0.1f, StickUtil.createPosTween(this.socialBox, this.socialPos));
        flow.insert(0.05f, StickUtil.createPosTween(this.timeBox, this.timePos));
        flow.insert(0.2f, StickUtil.createPosTween(this.thisWeekButton.transform, this.thisWeekButtonPos));

        flow.play();
        // Waits frame by frame until the flow reports Complete, then destroys it, so callers
        // resume after the last element arrives.
        while (flow.state != GoTweenState.Complete)
        {
            yield return null;
        }

        flow.destroy();
    }

    public override IEnumerator tweenOut()
    {
        // The ranking list is deactivated before the slide out, and this class never reactivates
        // it.
        this.wrankingList.gameObject.SetActive(false);

        // Exit targets use the current positions. Social leaves at 0.05 s, time at 0.1 s, button
        // at 0.2 s and friends at 0.25 s.
        GoTweenFlow flow = new GoTweenFlow();
        flow.insert(0.05f, StickUtil.createPosTween(this.socialBox, TweenHelper.getTargetPosition(this.socialBox.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X)));
        flow.insert(0.1f, StickUtil.createPosTween(this.timeBox, TweenHelper.getTargetPosition(this.timeBox.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X)));
        flow.insert(0.2f, StickUtil.createPosTween(this.thisWeekButton.transform, TweenHelper.getTargetPosition(this.thisWeekButton.transform.position, TweenHelper.instance.bottom, TweenHelper.TargetType.JUST_Y)));
        flow.insert(0.25f, StickUtil.createPosTween(this.friendsBox, TweenHelper.getTargetPosition(this.friendsBox.position, TweenHelper.instance.top, TweenHelper.TargetType.JUST_Y)));

        flow.play();
        while (flow.state != GoTweenState.Complete)
        {
            yield return null;
        }

        flow.destroy();
    }
}
