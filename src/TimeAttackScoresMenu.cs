/*
 * Shows one of six time attack leaderboards: global, regional or followed friends, each for this
 * week or last week. loadDefaultTable builds a fresh list, highlights the matching tab and
 * requests that table. The tab buttons keep the week stored in _isCurrentWeek, while the week
 * buttons keep the table kind and flip the week. The player's 1-based position in the reply is
 * passed to the list. A failed request shows one no-network overlay, which the OK button or
 * disabling the menu destroys.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class TimeAttackScoresMenu : Menu {
	
	public Transform listTL;

	public GameObject loadingIcon;

	public TextButton globalTabButton;
	public TextButton nationalTabButton;
	public TextButton friendsTabButton;

	public Button lastWeekButton;
	public Button thisWeekButton;

	/// <summary>
	/// The list shown now; each table load destroys it and builds a new one.
	/// </summary>
	private HighScoreList currHighScoreList;
	
	/// <summary>
	/// Replaced on every request; see retrieveScoreData.
	/// </summary>
	private GarteNoLogin garteNoLogin;

	/// <summary>
	/// Null when no warning is showing, which lets the failure handler create at most one overlay
	/// at a time.
	/// </summary>
	private WarningOkOverlay warningOverlay;

	/// <summary>
	/// Resting positions read in init; tweenIn returns the week buttons and the menu itself to
	/// them.
	/// </summary>
	private Vector3 thisWeekPos;
	private Vector3 lastWeekPos;
	private Vector3 thisPos;

	private TextButton[] tabButtons;

	/// <summary>
	/// The loaded table. It decides which tab is highlighted and which table the week buttons
	/// switch to.
	/// </summary>
	private TimeAttackTable _currentTable;

	/// <summary>
	/// True for this week. The week handlers set it after loading, so the tab handlers reuse the
	/// chosen week.
	/// </summary>
	private bool _isCurrentWeek;
	
	public override void init(){		
		base.init();
		
		_isCurrentWeek = true;

        backButton.click += onBackButtonClicked;

		lastWeekButton.click += onLastWeekButtonClicked;
		thisWeekButton.click += onThisWeekButtonClicked;

		globalTabButton.click += switchToGlobalScores;
		nationalTabButton.click += switchToNationalScores;
		friendsTabButton.click += switchToFriendScores;

		tabButtons = new TextButton[3];
		tabButtons [0] = globalTabButton;
		tabButtons [1] = nationalTabButton;
		tabButtons [2] = friendsTabButton;

		// The menu opens on this week, so only the last week button shows; its position is still
		// saved below for the tweens.
		thisWeekButton.gameObject.SetActive(false);

		thisWeekPos = thisWeekButton.transform.position;
		lastWeekPos = lastWeekButton.transform.position;
		thisPos = transform.position;
	}

	/// <summary>
	/// Previous-week values select the same tab as current ones, and anything other than regional
	/// or following selects the global tab. Neither _isCurrentWeek nor the week buttons change
	/// here, so callers that switch weeks set them themselves.
	/// </summary>
	public void loadDefaultTable(TimeAttackTable defaultTable)
	{
		if(currHighScoreList != null)
		{
			Destroy(currHighScoreList.gameObject);
			currHighScoreList = null;
		}

		currHighScoreList = MenuManager.instance.instantiateHighScoreList();
		// Parenting first and then zeroing the local position puts the list at listTL's origin.
		currHighScoreList.transform.parent = listTL;
		currHighScoreList.transform.localPosition = Vector3.zero;

		_currentTable = defaultTable;

		switch(_currentTable)
		{
        case TimeAttackTable.following:
		case TimeAttackTable.followingPrevious:			
			selectTab(friendsTabButton);
			break;

		case TimeAttackTable.regional:
		case TimeAttackTable.regionalPrevious:
			selectTab(nationalTabButton);
			break;

		default:
			selectTab(globalTabButton);
			break;
		}

		retrieveScoreData();
	}

    public void retrieveScoreData()
    {
		loadingIcon.SetActive(true);

        int playerId = SettingsStore.retrieveSetting<int>(SettingsIds.playerId);
		// A new login object per request; the handlers are attached after the request call, as in
		// the pre-match menu. The previous request's handlers are removed first, so a late reply for
		// the table left behind neither fills this list nor detaches this request's handlers.
		if(garteNoLogin != null)
		{
			garteNoLogin.retrieveTimeAttackHighScoreListComplete -= onRetrieveTimeAttackHighScoreListComplete;
			garteNoLogin.retrieveTimeAttackHighScoreListFailed -= onRetrieveTimeAttackHighScoreListFailed;
		}
		garteNoLogin = new GarteNoLogin();
        garteNoLogin.retrieveTimeAttackHighScoreList(playerId, _currentTable);
		garteNoLogin.retrieveTimeAttackHighScoreListComplete += onRetrieveTimeAttackHighScoreListComplete;
		garteNoLogin.retrieveTimeAttackHighScoreListFailed += onRetrieveTimeAttackHighScoreListFailed;
    }

    private void onRetrieveTimeAttackHighScoreListComplete(TimeAttackHighScoreData timeAttackScoreData)
    {
        garteNoLogin.retrieveTimeAttackHighScoreListComplete -= onRetrieveTimeAttackHighScoreListComplete;
        garteNoLogin.retrieveTimeAttackHighScoreListFailed -= onRetrieveTimeAttackHighScoreListFailed;

		loadingIcon.SetActive(false);

        // Stays 0 when the player's id is not in the returned table.
        int currPlayerRank = 0;
        int scoreLength = timeAttackScoreData.timeAttackData.Length;
        int myPlayerId = SettingsStore.retrieveSetting<int>(SettingsIds.playerId);

        // The first matching entry wins, so a player at index 2 gets rank 3.
        for (int i=0; i<scoreLength; i++)
        {
            if (timeAttackScoreData.timeAttackData[i].playerId.Equals(myPlayerId))
            {
                currPlayerRank = i + 1;
                break;
            }
        }

        currHighScoreList.init(timeAttackScoreData.timeAttackData, currPlayerRank);
    }

    private void onRetrieveTimeAttackHighScoreListFailed()
    {
        garteNoLogin.retrieveTimeAttackHighScoreListComplete -= onRetrieveTimeAttackHighScoreListComplete;
        garteNoLogin.retrieveTimeAttackHighScoreListFailed -= onRetrieveTimeAttackHighScoreListFailed;

		loadingIcon.SetActive(false);
		// The failure carries no reason, so the player gets the no-network warning.
		if(warningOverlay == null)
		{
			warningOverlay = MenuManager.instance.instantiateWarningOkOverlay();
			warningOverlay.init(StringsStore.retrieve("networkNotConnected"));
			warningOverlay.onOkButtonClicked += warningOkButtonClicked;
		}
    }

	private void warningOkButtonClicked()
	{
		warningOverlay.onOkButtonClicked -= warningOkButtonClicked;
		Destroy(warningOverlay.gameObject);
		warningOverlay = null;
	}

	/// <summary>
	/// The overlay is separate from this menu, so it is destroyed here or it would outlive the menu.
	/// </summary>
	public void OnDisable()
	{
		if(warningOverlay != null)
		{
			Destroy(warningOverlay.gameObject);
			warningOverlay = null;
		}
	}

	/// <summary>
	/// Only the three current-week tables have cases. If a previous-week table is already loaded,
	/// nothing reloads, but the buttons and _isCurrentWeek still flip.
	/// </summary>
	private void onLastWeekButtonClicked()
	{
		lastWeekButton.gameObject.SetActive(false);
		thisWeekButton.gameObject.SetActive(true);

		switch(_currentTable)
		{
		case TimeAttackTable.global:
			loadDefaultTable(TimeAttackTable.globalPrevious);
			break;
			
		case TimeAttackTable.regional:
			loadDefaultTable(TimeAttackTable.regionalPrevious);
			break;
			
		case TimeAttackTable.following:
			loadDefaultTable(TimeAttackTable.followingPrevious);
			break;
		}
		
		_isCurrentWeek = false;
	}	

	/// <summary>
	/// Mirror of onLastWeekButtonClicked: only previous-week tables map back to their current-week
	/// ones.
	/// </summary>
	private void onThisWeekButtonClicked()
	{
		lastWeekButton.gameObject.SetActive(true);
		thisWeekButton.gameObject.SetActive(false);

		switch(_currentTable)
		{
		case TimeAttackTable.globalPrevious:
			loadDefaultTable(TimeAttackTable.global);
			break;
			
		case TimeAttackTable.regionalPrevious:
			loadDefaultTable(TimeAttackTable.regional);
			break;
			
		case TimeAttackTable.followingPrevious:
			loadDefaultTable(TimeAttackTable.following);
			break;
		}

		_isCurrentWeek = true;
	}

    private void onBackButtonClicked()
    {
        App.instance.tweenBack();
    }

	private void retrieveData()
    {       
    }

	private void switchToGlobalScores()
	{
		if(_isCurrentWeek)
		{
			loadDefaultTable(TimeAttackTable.global);
		}
		else
		{
			loadDefaultTable(TimeAttackTable.globalPrevious);
		}
	}

	private void switchToNationalScores()
	{
		if(_isCurrentWeek)
		{
			loadDefaultTable(TimeAttackTable.regional);
		}
		else
		{
			loadDefaultTable(TimeAttackTable.regionalPrevious);
		}
	}

	private void switchToFriendScores()
	{
		if(_isCurrentWeek)
		{
			loadDefaultTable(TimeAttackTable.following);
		}
		else
		{
			loadDefaultTable(TimeAttackTable.followingPrevious);
		}
	}

	/// <summary>
	/// Marks the passed tab selected and the other two of the three stored in init unselected.
	/// </summary>
	private void selectTab(TextButton tabButton)
	{
		foreach(TextButton tButton in tabButtons)
		{
			if(tButton == tabButton)
			{
				tButton.setSelected(true);
			}
			else
			{
				tButton.setSelected(false);
			}
		}
	}

    /// <summary>
    /// Hides the banner. The last week button comes in from the left, the this week button from the
    /// top and the whole menu from the left, each returning to its position saved in init.
    /// </summary>
    public override IEnumerator tweenIn()
    {
		App.instance.hideBanner();
        tweening = true;

		lastWeekButton.transform.position = TweenHelper.getTargetPosition(lastWeekButton.transform.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X);		
		thisWeekButton.transform.position = TweenHelper.getTargetPosition(thisWeekButton.transform.position, TweenHelper.instance.top, TweenHelper.TargetType.JUST_Y);
		transform.position = TweenHelper.getTargetPosition(transform.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X);

		GoTweenFlow flow = new GoTweenFlow();
		flow.insert(0.00f, createPosTween(lastWeekButton.transform, lastWeekPos));		
		flow.insert(0.10f, createPosTween(thisWeekButton.transform, thisWeekPos));
		flow.insert(0.05f, createPosTween(transform, thisPos));
        flow.play();

        while (flow.state != GoTweenState.Complete)
            yield return null;

        flow.destroy();
        tweening = false;
    }

    /// <summary>
    /// Both week buttons leave to the left, and the menu leaves to the right after 0.10 s.
    /// </summary>
    public override IEnumerator tweenOut()
    {
        tweening = true;

		GoTweenFlow flow = new GoTweenFlow();		
		flow.insert(0.00f, createPosTween(lastWeekButton.transform, TweenHelper.getTargetPosition(lastWeekButton.transform.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X)));
		flow.insert(0.05f, createPosTween(thisWeekButton.transform, TweenHelper.getTargetPosition(thisWeekButton.transform.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X)));		
		flow.insert(0.10f, createPosTween(transform, TweenHelper.getTargetPosition(transform.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X)));
		flow.play();

		while(flow.state != GoTweenState.Complete)
			yield return null;

		flow.destroy();
		tweening = false;		
    }

    /// <summary>
    /// Sent with the high score request and used by loadDefaultTable. The @ prefix lets the first
    /// member be named global.
    /// </summary>
    public enum TimeAttackTable
    {
        @global,
		globalPrevious,
		regional,
		regionalPrevious,
		following,
		followingPrevious
    }
}
