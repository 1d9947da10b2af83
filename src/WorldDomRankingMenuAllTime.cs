/*
 * Runs the all-time fan challenge ranking board: it requests the score list, shows the player's
 * goals and their country's rank, lets the player brag about those goals on Facebook or Twitter,
 * and slides its boxes on and off screen. init must run first, because it records the resting
 * positions that tweenIn slides back to and wires the brag buttons. retrieveScoreData starts the
 * request, and one of two result handlers answers it; each handler drops both subscriptions. The
 * goals stored on success feed the brag messages. warningOverlay holds at most one warning owned
 * by this board, and the network and Twitter paths share it.
 */
using System.Collections;
using System.Globalization;
using UnityEngine;

public class WorldDomRankingMenuAllTime : WorldDomRankingMenuBox
{
    //-------------------------------------------------------------------------

    public Transform friendsBox;

    public Transform socialBox;

    public Transform timeBox;

    /// <summary>
    /// Resting positions of the three boxes and the This week button, recorded in init. tweenIn
    /// slides each element back to these. Until init runs they hold Vector3.zero.
    /// </summary>
    private Vector3 friendsPos;

    private Vector3 socialPos;

    private Vector3 timePos;

    private Vector3 thisWeekButtonPos;

    public FanChallengeSocial fanChallengeSocial;

    public WorldDomRankingList wrankingList;

    public TextMesh yourGoalsTitle;

    public TextMesh yourGoalsLabel;

    public TextMesh allTimeTitle;

    public Button thisWeekButton;

    public Button facebookButton;

    public Button twitterButton;

    public GameObject loadingIcon;

    /// <summary>
    /// A new client is made for each retrieveScoreData call, and the result handlers unsubscribe
    /// from whichever instance this field holds when they run.
    /// </summary>
    private GarteNoLogin garteNoLogin;

    /// <summary>
    /// Goals from the last successful load, used in the brag messages. It stays 0 if no load has
    /// succeeded.
    /// </summary>
    private int goals;

    /// <summary>
    /// The warning this board opened, or null. It is cleared when OK is tapped or the board is
    /// disabled, which lets a later warning open.
    /// </summary>
    private WarningOkOverlay warningOverlay;

    /// <summary>
    /// Two-second timer armed by a Twitter tap. If it runs out before the app pauses, the
    /// not-installed warning appears.
    /// </summary>
    private CountDownToAction countDown;

    //-------------------------------------------------------------------------

    public System.Action onThisWeekButtonClick
    {
        // Reads and replaces the This week button's single click handler, so the owner can wire
        // the switch to the weekly board.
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
        // Must run before tweenIn, since the positions recorded below are the slide-in targets.
        // The goals label stays blank until the score list arrives.
        this.fanChallengeSocial.init();
        this.yourGoalsLabel.text = string.Empty;
        this.yourGoalsTitle.text = StringsStore.retrieve("yourGoals");
        this.allTimeTitle.text = StringsStore.retrieve("allTime");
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
        // The score request is keyed by the stored player id.
        int playerId = SettingsStore.retrieveSetting<int>(SettingsIds.playerId);

        // The handlers are subscribed right after the request is issued on the new client.
        this.garteNoLogin = new GarteNoLogin();
        this.garteNoLogin.retrieveAllTimeFanChallengeScoreList(playerId);

        this.garteNoLogin.retrieveFanChallengeScoreListComplete += this.onRetrieveFanChallengeScoreListComplete;
        this.garteNoLogin.retrieveFanChallengeScoreListFailed += this.onRetrieveFanChallengeScoreListFailed;
    }

    private void onRetrieveFanChallengeScoreListComplete(FanChallengeData fanChallengeData)
    {
        // Both handlers are dropped, so this client's later events no longer reach this board.
        this.garteNoLogin.retrieveFanChallengeScoreListComplete -= this.onRetrieveFanChallengeScoreListComplete;
        this.garteNoLogin.retrieveFanChallengeScoreListFailed -= this.onRetrieveFanChallengeScoreListFailed;

        // The loading icon is also hidden on failure, where the list is never filled and a warning shows.
        this.loadingIcon.SetActive(false);

        // N0 groups thousands for the current culture with no decimals, so 12345 shows as 12,345
        // under en-US. The raw number is kept separately for the brag text.
        this.yourGoalsLabel.text = fanChallengeData.goals.ToString("N0", CultureInfo.CurrentCulture);
        this.goals = fanChallengeData.goals;

        // rankPosition is the 1-based index of the first entry whose country equals the player's
        // by exact string match. For example, a match at index 2 gives 3. It stays 0 when the
        // country isn't listed.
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

        // The list gets every score together with the rank to mark, where 0 means no match.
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
            // Tapping OK destroys the overlay and clears the field, so a later failure can warn
            // again.
            this.warningOverlay.onOkButtonClicked += this.warningOkButtonClicked;
        }
    }

    private void onFacebookButtonClicked()
    {
        // The country setting doubles as a StringsStore key for the team's display name.
        string teamName = StringsStore.retrieve(SettingsStore.retrieveSetting<string>(SettingsIds.country));
        // Lowercasing first matters because ToTitleCase leaves all-capital words alone. A name
        // such as "UNITED STATES" only becomes "United States" after ToLower.
        teamName = CultureInfo.CurrentCulture.TextInfo.ToLower(teamName);
        teamName = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(teamName);

        string message = StringsStore.retrieve("bragFCfballtime");
        // Placeholders are replaced literally. Goals use plain ToString, so 12345 appears as 12345
        // with no separators, unlike the label.
        message = message.Replace("#goals", this.goals.ToString());
        message = message.Replace("#team", teamName);

        FacebookManager.instance.postMessage(message, null);
    }

    /// <summary>
    /// Builds the same message from the Twitter string, adds a team hashtag, and arms the
    /// not-installed check before handing the message off.
    /// </summary>
    private void onTwitterButtonClicked()
    {
        string teamName = StringsStore.retrieve(SettingsStore.retrieveSetting<string>(SettingsIds.country));
        teamName = CultureInfo.CurrentCulture.TextInfo.ToLower(teamName);
        teamName = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(teamName);

        string message = StringsStore.retrieve("bragFCtwalltime");
        message = message.Replace("#goals", this.goals.ToString());
        message = message.Replace("#team", teamName);

        // world dom team has an alias so we look it up for the hashtag
        if (MatchesStore.isWorldDomTeam(SettingsStore.retrieveSetting<string>(SettingsIds.country)))
        {
            // The hashtag is the team record's shortName, added after a space at the end of the
            // message.
            message += " #" + TeamsStore.retrieveTeamById(SettingsStore.retrieveSetting<string>(SettingsIds.country)).shortName;
        }

        // The countdown is created only while the field is null, and nothing here sets it back to
        // null, so only the first tap arms it.
        if (this.countDown == null)
        {
            this.countDown = CountDownToAction.createCountdown(2f);
            this.countDown.onComplete += this.showWarningOnNoTwitter;
        }

        TwitterManager.postMessage(message);
    }

    /// <summary>
    /// Any pause, whatever justPaused says, removes the handler. Leaving for the Twitter app
    /// therefore keeps the not-installed warning from showing.
    /// </summary>
    private void OnApplicationPause(bool justPaused)
    {
        if (this.countDown != null)
        {
            this.countDown.onComplete -= this.showWarningOnNoTwitter;
        }
    }

    /// <summary>
    /// Runs when the countdown ends with the app still in front. Unsubscribing first makes it fire
    /// once. Unlike the network path, it checks only this board's own overlay.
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
    /// Shared OK handler for both warnings. It unsubscribes, destroys the overlay and clears the
    /// field so a new warning can open.
    /// </summary>
    private void warningOkButtonClicked()
    {
        this.warningOverlay.onOkButtonClicked -= this.warningOkButtonClicked;
        Destroy(this.warningOverlay.gameObject);
        this.warningOverlay = null;
    }

    /// <summary>
    /// An open warning is destroyed when the board is disabled, so it doesn't remain on screen
    /// without its board.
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
        // Each element first jumps to the position TweenHelper gives for its edge: friends to the
        // top, social to the left, time to the right, and the button to the bottom, using the
        // JUST_Y or JUST_X mode.
        this.friendsBox.position = TweenHelper.getTargetPosition(this.friendsBox.position, TweenHelper.instance.top, TweenHelper.TargetType.JUST_Y);
        this.socialBox.position = TweenHelper.getTargetPosition(this.socialBox.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X);
        this.timeBox.position = TweenHelper.getTargetPosition(this.timeBox.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X);
        this.thisWeekButton.transform.position = TweenHelper.getTargetPosition(this.thisWeekButton.transform.position, TweenHelper.instance.bottom, TweenHelper.TargetType.JUST_Y);

        // Staggered starts in seconds are friends 0, time 0.05, social 0.1 and button 0.2. Each
        // element heads to the position init recorded.
        GoTweenFlow flow = new GoTweenFlow();
        flow.insert(0f, StickUtil.createPosTween(this.friendsBox, this.friendsPos));
        flow.insert(0.1f, StickUtil.createPosTween(this.socialBox, this.socialPos));
        flow.insert(0.05f, StickUtil.createPosTween(this.timeBox, this.timePos));
        flow.insert(0.2f, StickUtil.createPosTween(this.thisWeekButton.transform, this.thisWeekButtonPos));

        flow.play();
        // The coroutine yields one frame at a time until the whole flow completes, so a caller
        // yielding on it resumes after the last element lands. The flow is then destroyed.
        while (flow.state != GoTweenState.Complete)
        {
            yield return null;
        }

        flow.destroy();
    }

    public override IEnumerator tweenOut()
    {
        // The list is hidden before the boxes leave, and nothing in this class turns it back on.
        this.wrankingList.gameObject.SetActive(false);

        // Targets come from the current positions. The order is social at 0.05 s, time at 0.1 s,
        // button at 0.2 s and friends last at 0.25 s. Elements stay where they end.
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
