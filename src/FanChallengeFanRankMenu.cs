/*
 * Shows the player's fan rank and fan points after a fan challenge match or when opened from a
 * menu. On init it fills the static text, draws the rank from the stored level, and asks the
 * server for the latest points data. When that data arrives, setLevelBasedInfoCR animates the
 * change: a points count-up after a win, relegation dots flashing after a loss, and a level-up or
 * level-down sequence. Shared state (the static match result, the static cached "points required"
 * texts and the tweening flag) ties these coroutines together. Afterwards the replay and continue
 * buttons appear, or a rating prompt first, with a five-second fallback if the server is slow.
 */
using System;
using UnityEngine;
using System.Collections;
using GarteNo.Ads;

public class FanChallengeFanRankMenu : Menu
{
	/// <summary>
	/// Match result set before this menu opens. It picks which animation plays: WIN plays the
	/// points count-up and LOSS flashes a relegation dot. It is reset to NONE once the server
	/// answers or fails, so a later visit does not replay the effect.
	/// </summary>
	public static EMatchResult eResult = EMatchResult.NONE;
	/// <summary>
	/// Name of the clip inside winPointsAnim; its normalizedTime is reset to 0 through this key
	/// before each play.
	/// </summary>
	private static readonly string sWinPointsAnimName = "FanChallengeWinPoints";
	
	public Transform detailsBox;
	public Transform rankBox;
	public Transform pointsBox;
	
	public TextMesh nameField;
	public TextMesh levelField;
	public TextMesh fanField;
	
	public TextMesh rankFieldSmall;
	
	public TextMesh pointsRequiredTitleField;
	public TextMesh pointsRequiredField;
	public TextMesh forLevelField;
	public TextMesh nextRankField;
	public TextMesh currRankField;
	public TextMesh rankFieldLarge;
	public TextMesh relegationField;
	public TextMesh levelTitleField;
	
	public TextMesh pointsPanelTitle;
	public TextMesh pointsTodayTitle;
	public TextMesh pointsToday;
	public TextMesh pointsYesterdayTitle;
	public TextMesh pointsYesterday;
	public TextMesh pointsAllTimeTitle;
	public TextMesh pointsAllTime;
	
	/// <summary>
	/// Seconds to wait after the points and relegation display settle before a level change starts
	/// to animate.
	/// </summary>
	private float levelUpDownAnimDelay = 1.0f;
	
	public SpriteRenderer rankRendererSmall;
	public Sprite[] rankLevelsSmall;
	
	public SpriteRenderer rankRendererLarge;
	public Sprite[] rankLevelsLarge;
	
	public SpriteRenderer[] relegationDots;
	public Sprite relegationSprite;
	public Sprite relegationOffSprite;
	public GameObject relegationAlert;
	public SpriteRenderer relegationAlertHex;
	public SpriteRenderer relegationAlertExclamation;
	/// <summary>
	/// On and off times for each blink of the relegation alert hex during a level-down sequence.
	/// </summary>
	private float relegationAlertHexOnDuration = 0.5f;
	private float relegationAlertHexOffDuration = 0.5f;
	private float relegationAlertShrinkSpeed = 2.0f;
	
	public GameObject rankLoader;
	public GameObject pointsLoader;
	public GameObject rankDetails;
	public GameObject pointsDetails;
	public GameObject aboutPanel;
	public GameObject pointsConnectionWarning;
	
	public Button replayButton;
	public Button continueButton;
	public Button facebookButton;
	public Button twitterButton;
	
	/// <summary>
	/// Created on the first Twitter share. If it completes and still has its handler, the "Twitter
	/// not installed" warning is shown.
	/// </summary>
	private CountDownToAction countDown;
	private WarningOkOverlay warningOverlay;

	public GameObject relegationSection;
	
	/// <summary>
	/// On-screen resting positions, captured in init before tweenIn moves these objects off screen.
	/// The tweens return them here.
	/// </summary>
	private Vector3 detailsBoxPos;
	private Vector3 rankBoxPos;
	private Vector3 pointsBoxPos;
	private Vector3 continueButtonPos;
	private Vector3 replayButtonPos;

	/// <summary>
	/// Set once the nav buttons or the rating overlay have been shown; it ends the submitTimeout
	/// fallback early.
	/// </summary>
	private bool sentScores = false;
	
	private Animation rankWheelShrinkAnim;
	public GameObject rankWheel;
	
	private Animation rankNameAnim;
	
	/// <summary>
	/// Delay between rank-wheel segment sprites: none for a normal redraw, 0.2 s while filling the
	/// wheel during a level up.
	/// </summary>
	private float rankProgressPauseBetweenNormal = 0.0f;
	private float rankProgressPauseBetweenLevelUp = 0.2f;
	
	private float rankWheelLevelUpShrinkSpeed = 2.0f;
	
	private float pointsRequiredFadeDelay = 1.0f;
	private float pointsRequiredFadeOutDuration = 1.0f;
	private float pointsRequiredFadeInDuration = 1.0f;
	
	private float rankNameShutterAnimDelay = 0.5f;
	private float rankNameShutterAnimSpeed = 1.0f;
	
	/// <summary>
	/// On a loss the newest relegation dot blinks this many times, off for dotFlashOffTime and on
	/// for dotFlashOnTime each time.
	/// </summary>
	private int numDotFlashesOnLoss = 3;
	private float dotFlashOnTime = 0.3f;
	private float dotFlashOffTime = 0.3f;
	
	public GameObject winPointsObject = null;
	public CCText winPointsText = null;
	private Animation winPointsAnim = null;

	/// <summary>
	/// Static, so they outlive this menu instance. They hold the "points required" texts shown at
	/// the end of the last setLevelBasedInfoCR run. changePointsRequiredCR shows them first, so the
	/// fade starts from the old values. clearCachedInfo empties them.
	/// </summary>
	private static string sCachedPointsRequiredPointsText = string.Empty;
	private static string sCachedPointsRequiredForLevelText = string.Empty;
	private static string sCachedPointsRequiredNextLevelText = string.Empty;
	
	/// <summary>
	/// Shared by both fade loops in changePointsRequiredCR. Two such coroutines running at once
	/// would reset each other's timer.
	/// </summary>
	private float pointsRequiredFadeTimer;
	
	/// <summary>
	/// Seconds per one-point step in addToPlayerPointsCR. A 3-point win therefore takes about 1.5 s
	/// to count up.
	/// </summary>
	private float pointsIncreaseWaitTime = 0.5f;

	/// <summary>
	/// True when init found a fan challenge match still set in MatchManager. In that case the back
	/// button is hidden and the nav buttons are shown once the points arrive.
	/// </summary>
	private bool returningFromGame = false;

	private RatingOverlay ratingOverlay;

	/// <summary>
	/// Sets up the fields and buttons, draws a first rank view from the stored level, then starts
	/// the server request and the five-second fallback.
	/// </summary>
	public override void init()
	{
		base.init();
		
		pointsRequiredFadeTimer = 0;
		
		App.instance.SetMenuBackgroundForTeam(null);
		
		// Cache the Animation components used by the level-change and win-points coroutines. The
		// win-points object stays hidden until a win animation plays.
		rankWheelShrinkAnim = rankWheel.GetComponent<Animation>();
		rankNameAnim = currRankField.GetComponent<Animation>();
		
		winPointsAnim = winPointsObject.GetComponent<Animation>();
		winPointsObject.SetActive(false);
		
		rankLoader.SetActive(true);
		pointsLoader.SetActive(true);
		pointsConnectionWarning.SetActive(false);
		
		replayButton.gameObject.SetActive(false);
		continueButton.gameObject.SetActive(false);
		
		// Coming back from a fan challenge match: the match is cleared and the back button hidden,
		// so the player leaves only through replay or continue.
		if (MatchManager.instance.currentMatch != null && MatchManager.instance.currentMatch.matchConfig != null
			&& MatchManager.instance.currentMatch.matchConfig.gameMode == "fanChallenge")
		{
			MatchManager.instance.currentMatch = null;
			backButton.gameObject.SetActive(false);
			returningFromGame = true;
		}
		else
		{
			backButton.click += onBackButtonClicked;
		}
		
		facebookButton.click += onFacebookButtonClicked;
		twitterButton.click += onTwitterButtonClicked;
		
		base.init();
		
		int playerId = SettingsStore.retrieveSetting<int>(SettingsIds.playerId);
		
		// Must run before tweenIn, which moves these transforms off screen and then tweens them
		// back to these stored positions.
		detailsBoxPos = detailsBox.transform.position;
		rankBoxPos = rankBox.transform.position;
		pointsBoxPos = pointsBox.transform.position;
		continueButtonPos = continueButton.transform.position;
		replayButtonPos = replayButton.transform.position;
		
		nameField.text = SettingsStore.retrieveSetting<string>(SettingsIds.playerFullName);
		nameField.color = StickUtil.hexToColor(SettingsStore.retrieveSetting<string>(SettingsIds.fcPrimaryColour));
		fanField.color = nameField.color;
		
		populateStringStoreFields();
		
		string playerTeam = SettingsStore.retrieveSetting<string>(SettingsIds.fcPlayerTeam);
		fanField.text = playerTeam.ToUpper() + " " + StringsStore.retrieve("fcFan");
		
		// First pass with no server data: it waits for the tween-in, then draws rank and progress
		// from the stored level. The relegation section stays hidden because data is null.
		StartCoroutine(setLevelBasedInfoCR());
		
		// The handlers are attached to this login object. fanPlayerPointsReceived runs the full
		// animated update, and fanPlayerPointsFailed shows the connection warning.
		GarteNoLogin login = new GarteNoLogin();
		login.retrieveFanChallengePlayerPoints(playerId);
		login.retrieveFanChallengePlayerPointsComplete += fanPlayerPointsReceived;
		login.retrieveFanChallengePlayerPointsFailed += fanPlayerPointsFailed;

		// Fallback so the replay and continue buttons still appear if no server answer arrives
		// within five seconds.
		StartCoroutine(submitTimeout());
	}
	
	private void populateStringStoreFields()
	{
		pointsRequiredTitleField.text = StringsStore.retrieve("fcPointsRequired");
		levelTitleField.text = StringsStore.retrieve("fcLevel");
		relegationField.text = StringsStore.retrieve("fcRelegation");
		pointsPanelTitle.text = StringsStore.retrieve("fcFanPoints");
		pointsTodayTitle.text = StringsStore.retrieve("fcToday");
		pointsYesterdayTitle.text = StringsStore.retrieve("fcYesterday");
		pointsAllTimeTitle.text = StringsStore.retrieve("allTime");
		
		continueButton.setText(StringsStore.retrieve("continue"));
		replayButton.setText(StringsStore.retrieve("fcPlayAgain"));
	}
	
	/// <summary>
	/// Fills the rank wheel segment by segment: step i shows sprite i-1 of both the small and large
	/// arrays, after pauseBetween seconds. With progress 0 both renderers are cleared. A step
	/// beyond either array's length only logs a warning.
	/// </summary>
	private IEnumerator showRankProgressCR(int progress, float pauseBetween)
	{
		if (progress == 0)
		{
			rankRendererSmall.sprite = null;
			rankRendererLarge.sprite = null;
		}
		for (int i=1; i<=progress; i++)
		{
			yield return new WaitForSeconds(pauseBetween);
			if (i <= rankLevelsSmall.Length && i <= rankLevelsLarge.Length)
			{
				rankRendererSmall.sprite = rankLevelsSmall[i-1];
				rankRendererLarge.sprite = rankLevelsLarge[i-1];
			}
			else
			{
				Debug.LogWarning("OOR at " + i + " with progress = " + progress);
			}
		}
		yield return null;
	}
	
	/// <summary>
	/// Counts today's and all-time points up by one per step from (value - add) to value. For
	/// example, ptsToday 12 with add 3 shows 9, then 10, 11, 12. Starting values are clamped at 0,
	/// so a total below add counts up from 0.
	/// </summary>
	private IEnumerator addToPlayerPointsCR(int ptsToday, int ptsAllTime, int add)
	{
		int displayPtsToday = ptsToday - add;
		int displayPtsAllTime = ptsAllTime - add;
		if (displayPtsToday < 0)
			displayPtsToday = 0;
		if (displayPtsAllTime < 0)
			displayPtsAllTime = 0;
		pointsToday.text = displayPtsToday.ToString();
		pointsAllTime.text = displayPtsAllTime.ToString();
		while (displayPtsToday < ptsToday || displayPtsAllTime < ptsAllTime)
		{
			yield return new WaitForSeconds(pointsIncreaseWaitTime);
			if (displayPtsToday < ptsToday)
				displayPtsToday++;
			if (displayPtsAllTime < ptsAllTime)
				displayPtsAllTime++;
			pointsToday.text = displayPtsToday.ToString();
			pointsAllTime.text = displayPtsAllTime.ToString();
		}
		yield return null;
	}

	/// <summary>
	/// Draws the rank, points, points-required and relegation panels from the stored level, then
	/// animates toward the server level when data is given. A lower rank number is a higher rank:
	/// levelChange &lt; 0 is a level up and &gt; 0 a level down. It writes the static cache at the
	/// end.
	/// </summary>
	private IEnumerator setLevelBasedInfoCR(FanChallengePlayerPointsData data = null)
	{
		// Waits for tweenIn or tweenOut to finish so the fields are not updated while the boxes
		// are still moving.
		while (tweening)
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		float playerLevel = SettingsStore.retrieveSetting<float>(SettingsIds.fcPlayerLevel);
		// The floor is the starting rank level. parseLevel then sets rankLevel and rankProgress
		// from the stored float level.
		int rankLevel = (int) Mathf.Floor(playerLevel);
		int rankProgress = 0;
		FanChallengePlayerData.parseLevel(playerLevel, ref rankLevel, ref rankProgress);

		// The old progress is drawn instantly (pause 0) before any change is animated.
		yield return StartCoroutine(showRankProgressCR(rankProgress, 0));
		
		float newPlayerLevel = playerLevel;
		int levelChange = 0;
		if (data != null)
		{
			newPlayerLevel = data.level;
			// Compares the whole-number parts only. A stored 5.4 and a server 4.9 give 4 - 5 = -1,
			// a level up.
			levelChange = (int) Math.Floor(newPlayerLevel) - (int) Math.Floor(playerLevel);
			if (levelChange > 0)
				Debug.LogWarning("Level down to " + newPlayerLevel);
			else if (levelChange < 0)
				Debug.LogWarning("Level up to " + newPlayerLevel);
			pointsYesterday.text = data.pointsYesterday.ToString();
			// After a win, today and all-time are first shown 3 lower. addToPlayerPointsCR later
			// counts them back up by those 3 points.
			int pointsOffset = eResult == EMatchResult.WIN ? 3 : 0;
			pointsToday.text = (data.pointsToday - pointsOffset).ToString();
			pointsAllTime.text = (data.pointsAllTime - pointsOffset).ToString();
		}
		
		rankFieldSmall.text = rankFieldLarge.text = rankLevel.ToString();
		levelField.text = currRankField.text = StringsStore.retrieve("fcLevel" + rankLevel).ToUpper();
		
		// The next rank is one number lower, clamped at 1. Rank 5 points toward rank 4; rank 1 has
		// nothing above it, so its points-required texts are blanked.
		int nextLevel = rankLevel - 1;
		if (nextLevel < 1)
			nextLevel = 1;
		if (rankLevel == 1)
		{
			pointsRequiredField.text = string.Empty;
			pointsRequiredTitleField.text = string.Empty;
			nextRankField.text = string.Empty;
			forLevelField.text = string.Empty;
		}

		// With server data and no level change, the points still needed are pointsForNextLevel -
		// points. Otherwise the cached text (or "0") is shown here, and the new value fades in
		// later through changePointsRequiredCR.
		if (data != null && levelChange == 0)
		{
			if (rankLevel != 1)
				pointsRequiredField.text = (data.pointsForNextLevel - data.points).ToString();
		}
		else
		{
			if (rankLevel != 1)
			{
				if (sCachedPointsRequiredForLevelText.Length > 0)
				{
					pointsRequiredField.text = sCachedPointsRequiredPointsText;
				}
				else
				{
					pointsRequiredField.text = "0";
				}
			}
		}

		if (rankLevel != 1)
		{
			forLevelField.text = StringsStore.retrieve("fcForLevel") + " " + nextLevel + ":";
			nextRankField.text = StringsStore.retrieve("fcLevel" + nextLevel).ToUpper();
		}
		// Relegation dots only show with server data and for rank numbers below 10. On a loss the
		// newest dot flashes before the rest of the sequence continues.
		if (data != null && rankLevel < 10)
		{
			relegationSection.SetActive(true);
			if (eResult == EMatchResult.LOSS)
			{
				yield return StartCoroutine(showRelegationDotsOnLossCR(data.relegationLosses));
			}
			else
			{
				showRelegationDots(data.relegationLosses);
			}
		}
		else
		{
			relegationSection.SetActive(false);
		}

		// Win with data: play the win-points clip from its start and poll until it stops, then
		// hide it and count the 3 points up. Without a win, the server values are shown directly.
		if (eResult == EMatchResult.WIN)
		{
			if (data != null)
			{
				winPointsObject.SetActive(true);
				winPointsAnim[sWinPointsAnimName].normalizedTime = 0.0f;
				winPointsAnim.Play();
				while (winPointsAnim.isPlaying)
				{
					yield return new WaitForSeconds(0.1f);
				}
				winPointsObject.SetActive(false);
				yield return StartCoroutine(addToPlayerPointsCR(data.pointsToday, data.pointsAllTime, 3));
			}
		}
		else if (data != null)
		{
			pointsToday.text = data.pointsToday.ToString();
			pointsYesterday.text = data.pointsYesterday.ToString();
			pointsAllTime.text = data.pointsAllTime.ToString();
		}
		
		// Level change: after a pause, the points-required fade and rank-name shutter run
		// alongside the wheel animation. They are not awaited.
		if (levelChange != 0)
		{
			yield return new WaitForSeconds(levelUpDownAnimDelay);
			
			// Level up: fill all six wheel segments, shrink the wheel, restore its scale, then
			// redraw the new rank's progress from empty.
			if (levelChange < 0)
			{
				int newRankLevel = rankLevel;
				int newRankProgress = rankProgress;
				FanChallengePlayerData.parseLevel(newPlayerLevel, ref newRankLevel, ref newRankProgress);
				
				int nLevel = newRankLevel - 1;
				if (nLevel < 1)
					nLevel = 1;

				StartCoroutine(changePointsRequiredCR(nLevel, data.pointsForNextLevel - data.points));
				StartCoroutine(changeRankNameCR(newRankLevel));
				
				// Six steps means every segment is shown, provided both sprite arrays have at
				// least six entries.
				yield return StartCoroutine(showRankProgressCR(6, rankProgressPauseBetweenLevelUp));
				
				rankWheelShrinkAnim.Rewind();
				// The clip speed is set each time because the same shrink clip is shared with the
				// level-down path at a different speed.
				rankWheelShrinkAnim[rankWheelShrinkAnim.clip.name].speed = rankWheelLevelUpShrinkSpeed;
				rankWheelShrinkAnim.Play();
				
				while (rankWheelShrinkAnim.isPlaying)
				{
					yield return null;
				}
				
				// The shrink clip leaves the wheel scaled down, so the scale is reset before the
				// new level's progress is drawn.
				rankWheel.transform.localScale = Vector3.one;
				
				rankFieldSmall.text = rankFieldLarge.text = newRankLevel.ToString();
				
				yield return StartCoroutine(showRankProgressCR(newRankProgress, 0));
			}
			else if (levelChange > 0)
			{
				// Level down: start from three lit dots, then clear them one by one from the right
				// while the alert hex blinks. The exclamation appears with the last dot. The wheel
				// then shrinks and the new rank's progress is drawn.
				showRelegationDots(3);
				
				int newRankLevel = rankLevel;
				int newRankProgress = rankProgress;
				FanChallengePlayerData.parseLevel(newPlayerLevel, ref newRankLevel, ref newRankProgress);
				
				int nLevel = newRankLevel - 1;
				if (nLevel < 1)
					nLevel = 1;

				StartCoroutine(changePointsRequiredCR(nLevel, data.pointsForNextLevel - data.points));
				StartCoroutine(changeRankNameCR(newRankLevel));
				
				relegationAlertExclamation.gameObject.SetActive(false);
				relegationAlert.SetActive(true);
				showRelegationDots(2, true);
				yield return new WaitForSeconds(relegationAlertHexOnDuration);
				relegationAlert.SetActive(false);
				yield return new WaitForSeconds(relegationAlertHexOffDuration);
				relegationAlert.SetActive(true);
				showRelegationDots(1, true);
				yield return new WaitForSeconds(relegationAlertHexOnDuration);
				relegationAlert.SetActive(false);
				yield return new WaitForSeconds(relegationAlertHexOffDuration);
				relegationAlertExclamation.gameObject.SetActive(true);
				relegationAlert.SetActive(true);
				showRelegationDots(0, true);
				yield return new WaitForSeconds(relegationAlertHexOnDuration);
				
				rankWheelShrinkAnim.Rewind();
				rankWheelShrinkAnim[rankWheelShrinkAnim.clip.name].speed = relegationAlertShrinkSpeed;
				rankWheelShrinkAnim.Play();
				
				while (rankWheelShrinkAnim.isPlaying)
				{
					yield return null;
				}
				
				relegationAlert.SetActive(false);
				rankWheel.transform.localScale = Vector3.one;
				
				// Moving to rank 10 or higher hides the relegation section, matching the rankLevel
				// < 10 rule above.
				if (newRankLevel >= 10)
				{
					relegationSection.SetActive(false);
				}
				
				rankFieldSmall.text = rankFieldLarge.text = newRankLevel.ToString();
				
				yield return StartCoroutine(showRankProgressCR(newRankProgress, 0));
			}
		}
		else
		{
			// No level change: redraw the rank and progress from the server level with no pause.
			int newRankLevel = rankLevel;
			int newRankProgress = rankProgress;
			FanChallengePlayerData.parseLevel(newPlayerLevel, ref newRankLevel, ref newRankProgress);
			rankFieldSmall.text = rankFieldLarge.text = newRankLevel.ToString();
			yield return StartCoroutine(showRankProgressCR(newRankProgress, rankProgressPauseBetweenNormal));
		}
		
		// Saved so the next run of changePointsRequiredCR, possibly in a later instance of this
		// menu, can start its fade from what is on screen now.
		sCachedPointsRequiredPointsText = pointsRequiredField.text;
		sCachedPointsRequiredNextLevelText = nextRankField.text;
		sCachedPointsRequiredForLevelText = forLevelField.text;

		yield return null;
	}
	
	/// <summary>
	/// num is the relegation-loss count from the server. The first num-1 dots are lit, then dot
	/// num-1 blinks numDotFlashesOnLoss times and ends lit. With num 0 nothing changes. num must
	/// not exceed relegationDots.Length.
	/// </summary>
	private IEnumerator showRelegationDotsOnLossCR(int num)
	{
		if (num > 0)
		{
			showRelegationDots(num - 1);
			SpriteRenderer spriteToFlash = relegationDots[num - 1];
			for (int i=0; i<numDotFlashesOnLoss; i++)
			{
				spriteToFlash.sprite = relegationOffSprite;
				yield return new WaitForSeconds(dotFlashOffTime);
				spriteToFlash.sprite = relegationSprite;
				yield return new WaitForSeconds(dotFlashOnTime);
			}
		}
	}
	
	/// <summary>
	/// Lights num dots counting from the left, or from the right when fromRight is set. For
	/// example, with three dots, num 2 and fromRight, positions 2 and 1 are lit and 0 is off.
	/// </summary>
	private void showRelegationDots(int num, bool fromRight=false)
	{
		for (int i=0; i<relegationDots.Length; i++)
		{
			int pos = i;
			if (fromRight)
				pos = relegationDots.Length - 1 - i;
			if (num > i)
				relegationDots[pos].sprite = relegationSprite;
			else
				relegationDots[pos].sprite = relegationOffSprite;
		}
	}
	
	/// <summary>
	/// Plays the RankNameShutter clip forward to cover the name, swaps in the new rank name, then
	/// plays the clip in reverse from its end to reveal it.
	/// </summary>
	private IEnumerator changeRankNameCR(int newRankLevel)
	{
		yield return new WaitForSeconds(rankNameShutterAnimDelay);
		
		rankNameAnim["RankNameShutter"].speed = rankNameShutterAnimSpeed;
		
		rankNameAnim.Rewind();
		rankNameAnim.Play();
		
		while (rankNameAnim.isPlaying)
		{
			yield return null;
		}
		levelField.text = currRankField.text = StringsStore.retrieve("fcLevel" + newRankLevel).ToUpper();
		
		// Reverse playback: the clip is started at its end and given a negative speed, so it runs
		// back to its start.
		rankNameAnim["RankNameShutter"].normalizedTime = 1.0f;
		rankNameAnim["RankNameShutter"].speed = -1.0f * rankNameShutterAnimSpeed;
		rankNameAnim.Play();
		
		while (rankNameAnim.isPlaying)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Empties the static cache, so the next level-change fade starts from the live field texts.
	/// </summary>
	public static void clearCachedInfo()
	{
		sCachedPointsRequiredPointsText = string.Empty;
		sCachedPointsRequiredForLevelText = string.Empty;
		sCachedPointsRequiredNextLevelText = string.Empty;
	}
	
	/// <summary>
	/// Only the alpha is replaced. Each field's own RGB is kept, so the four points-required texts
	/// fade together.
	/// </summary>
	private void setPointsRequiredAlpha(float a)
	{
		pointsRequiredField.color = new Color(pointsRequiredField.color.r, pointsRequiredField.color.g,
		                                      pointsRequiredField.color.b, a);
		forLevelField.color = new Color(forLevelField.color.r, forLevelField.color.g,
		                                      forLevelField.color.b, a);
		nextRankField.color = new Color(nextRankField.color.r, nextRankField.color.g,
		                                      nextRankField.color.b, a);
		pointsRequiredTitleField.color = new Color(pointsRequiredTitleField.color.r, pointsRequiredTitleField.color.g,
		                                      pointsRequiredTitleField.color.b, a);
	}
	
	/// <summary>
	/// Shows the cached old texts, waits, fades them out over pointsRequiredFadeOutDuration, swaps
	/// in the new points and next-rank texts, and fades back in. It ends with exact alpha 0 and 1
	/// because the timed loops can stop short of them.
	/// </summary>
	private IEnumerator changePointsRequiredCR(int nextLevel, int pointsForNextLevel)
	{
		// Set to our initial level
		if (sCachedPointsRequiredPointsText.Length > 0)
			pointsRequiredField.text = sCachedPointsRequiredPointsText;
		if (sCachedPointsRequiredNextLevelText.Length > 0)
			nextRankField.text = sCachedPointsRequiredNextLevelText;
		if (sCachedPointsRequiredForLevelText.Length > 0)
			forLevelField.text = sCachedPointsRequiredForLevelText;

		yield return new WaitForSeconds(pointsRequiredFadeDelay);
		
		pointsRequiredFadeTimer = 0;
		while (pointsRequiredFadeTimer < pointsRequiredFadeOutDuration)
		{
			float alpha = 1.0f - (pointsRequiredFadeTimer / pointsRequiredFadeOutDuration);
			setPointsRequiredAlpha(alpha);
			pointsRequiredFadeTimer += Time.deltaTime;
			yield return null;
		}
		setPointsRequiredAlpha(0);
		
		pointsRequiredField.text = pointsForNextLevel.ToString();
		forLevelField.text = StringsStore.retrieve("fcForLevel") + " " + nextLevel + ":";
		nextRankField.text = StringsStore.retrieve("fcLevel" + nextLevel).ToUpper();
		pointsRequiredFadeTimer = 0;
		while (pointsRequiredFadeTimer < pointsRequiredFadeInDuration)
		{
			float alpha = pointsRequiredFadeTimer / pointsRequiredFadeInDuration;
			setPointsRequiredAlpha(alpha);
			pointsRequiredFadeTimer += Time.deltaTime;
			yield return null;
		}
		setPointsRequiredAlpha(1);
	}
	
	/// <summary>
	/// Polls once per frame for five seconds. If neither showNavButtons nor showRatingOverlay has
	/// run by then, the nav buttons are shown anyway.
	/// </summary>
	private IEnumerator submitTimeout()
	{
		float timeout = 5;
		while (timeout > 0)
		{
			yield return null;
			if (sentScores)
				yield break;
			timeout -= Time.deltaTime;
		}
		if (sentScores)
			yield break;
		
		showNavButtons();
	}

	/// <summary>
	/// Event handler for the server response; it runs the animated update as a coroutine on this
	/// menu.
	/// </summary>
	private void fanPlayerPointsReceived(FanChallengePlayerPointsData fanPointsData)
	{
		StartCoroutine(fanPlayerPointsReceivedCR(fanPointsData));
	}
	
	private IEnumerator fanPlayerPointsReceivedCR(FanChallengePlayerPointsData fanPointsData)
	{
		// The loaders are hidden before animating so the panels can show the values.
		rankLoader.SetActive(false);
		pointsLoader.SetActive(false);
		
		yield return StartCoroutine(setLevelBasedInfoCR(fanPointsData));
		
		// These final values overwrite any partial count-up once setLevelBasedInfoCR has finished.
		pointsToday.text = fanPointsData.pointsToday.ToString();
		pointsYesterday.text = fanPointsData.pointsYesterday.ToString();
		pointsAllTime.text = fanPointsData.pointsAllTime.ToString();

		bool showRating = false;
		// The rating prompt is considered only after a win when returning from a match, if the
		// game is not rated yet and the config allows it.
		if (returningFromGame && eResult == EMatchResult.WIN &&
			!SettingsStore.retrieveSetting<bool>(SettingsIds.hasRatedGame) &&
			ConfigStore.retrieveConfig<bool>(ConfigIds.showRatingPrompt))
		{
			int times = SettingsStore.retrieveSetting<int>(SettingsIds.hasNotRatedGameTimes);

			// Get our current level
			int current = Mathf.FloorToInt(fanPointsData.level);
			// The number of earlier "not now" answers picks the config level for the prompt. From
			// the fourth time on, the index is -1.
			int index;
			if (times == 0)
				index = ConfigStore.retrieveConfig<int>(ConfigIds.rating1FanChallengeLevel);
			else if (times == 1)
				index = ConfigStore.retrieveConfig<int>(ConfigIds.rating2FanChallengeLevel);
			else if (times == 2)
				index = ConfigStore.retrieveConfig<int>(ConfigIds.rating3FanChallengeLevel);
			else
				index = -1;

			if (current == index)
			{
				showRating = true;
			}
		}

		// make sure we update local variable
		SettingsStore.storeSetting(SettingsIds.fcPlayerLevel, fanPointsData.level);

		// The new level is stored first, so the next run treats it as the starting level. The
		// result is then cleared so this win or loss is not animated again.
		eResult = EMatchResult.NONE;

		// After we've save the level, we can check if we should show the rating
		if (showRating)
		{
			showRatingOverlay();
		}
		else if (returningFromGame)
		{
			showNavButtons();
		}
	}
	
	/// <summary>
	/// Can run twice (timeout, then the server answer). The handlers are removed before being added
	/// so each click still fires one handler.
	/// </summary>
	private void showNavButtons()
	{
		sentScores = true;
		Debug.Log("show nav buttons");
		
		replayButton.gameObject.SetActive(true);
		continueButton.gameObject.SetActive(true);
		
		replayButton.click -= onReplayButtonClicked;
		continueButton.click -= onContinueButtonClicked;
		replayButton.click += onReplayButtonClicked;
		continueButton.click += onContinueButtonClicked;
	}

	/// <summary>
	/// Counts as shown results, which stops the timeout. The nav buttons appear only after the
	/// player answers the overlay.
	/// </summary>
	private void showRatingOverlay()
	{
		sentScores = true;
		ratingOverlay = MenuManager.instance.instantiateRatingOverlay();
		ratingOverlay.initWithBlackout();
		ratingOverlay.onNotNowButtonClicked += onNotNowButtonClick;
		ratingOverlay.onRateGameButtonClicked += onRateGameButtonClick;
	}

	/// <summary>
	/// Records one more refusal, which moves the next prompt to the next configured level. It then
	/// unhooks the handlers, shows the nav buttons and destroys the overlay.
	/// </summary>
	private void onNotNowButtonClick()
	{
		int times = SettingsStore.retrieveSetting<int>(SettingsIds.hasNotRatedGameTimes);
		SettingsStore.storeSetting(SettingsIds.hasNotRatedGameTimes, times + 1);

		ratingOverlay.onNotNowButtonClicked -= onNotNowButtonClick;
		ratingOverlay.onRateGameButtonClicked -= onRateGameButtonClick;

		showNavButtons();

		Destroy(ratingOverlay.gameObject);
	}

	/// <summary>
	/// Opens the app-rating link, then unhooks the handlers, shows the nav buttons and destroys the
	/// overlay. The hasNotRatedGameTimes count is not changed here.
	/// </summary>
	private void onRateGameButtonClick()
	{
		ratingOverlay.onNotNowButtonClicked -= onNotNowButtonClick;
		ratingOverlay.onRateGameButtonClicked -= onRateGameButtonClick;

		StickUtil.linkOutToRateApp();

		showNavButtons();
		
		Destroy(ratingOverlay.gameObject);
	}
	
	/// <summary>
	/// Only shows the warning. The loaders stay up and the nav buttons come from submitTimeout.
	/// </summary>
	private void fanPlayerPointsFailed(string error)
	{
		pointsConnectionWarning.SetActive(true);
		eResult = EMatchResult.NONE;
	}
	
	/// <summary>
	/// Hides the banner, moves each box and button off screen horizontally, then tweens them back
	/// to the positions saved in init with staggered start times. tweening stays true until the
	/// flow completes.
	/// </summary>
	public override IEnumerator tweenIn()
	{
		App.instance.hideBanner();
		
		tweening = true;
		GoTweenFlow flow = new GoTweenFlow();
		detailsBox.position = TweenHelper.getTargetPosition(detailsBox.position, TweenHelper.instance.right,
		                                                    TweenHelper.TargetType.JUST_X);
		rankBox.position = TweenHelper.getTargetPosition(rankBox.position, TweenHelper.instance.left,
		                                                   TweenHelper.TargetType.JUST_X);
		pointsBox.position = TweenHelper.getTargetPosition(pointsBox.position, TweenHelper.instance.left,
		                                                    TweenHelper.TargetType.JUST_X);
		
		continueButton.transform.position = TweenHelper.getTargetPosition(continueButton.transform.position,
		                                                                  TweenHelper.instance.right,
		                                                                  TweenHelper.TargetType.JUST_X);
		replayButton.transform.position = TweenHelper.getTargetPosition(replayButton.transform.position,
		                                                                  TweenHelper.instance.left,
		                                                                  TweenHelper.TargetType.JUST_X);
		
		flow.insert(0, createPosTween(detailsBox, detailsBoxPos));
		flow.insert(0.5f, createPosTween(rankBox, rankBoxPos));
		flow.insert(0.3f, createPosTween(pointsBox, pointsBoxPos));
		
		flow.insert(0.4f, createPosTween(continueButton.transform, continueButtonPos));
		flow.insert(0.4f, createPosTween(replayButton.transform, replayButtonPos));
		flow.play();
		
		// Polled each frame; the flow is destroyed only after it reports Complete.
		while (flow.state != GoTweenState.Complete)
		{
			yield return null;
		}
		flow.destroy();
		tweening = false;
	}
	
	/// <summary>
	/// Slides each panel and button off screen horizontally with staggered starts, holding tweening
	/// true until the flow completes.
	/// </summary>
	public override IEnumerator tweenOut()
	{
		tweening = true;
		GoTweenFlow flow = new GoTweenFlow();
		flow.insert(0, createPosTween(detailsBox, TweenHelper.getTargetPosition(detailsBox.position,
		                                                                        TweenHelper.instance.right,
		                                                                        TweenHelper.TargetType.JUST_X)));
		flow.insert(0.3f, createPosTween(rankBox, TweenHelper.getTargetPosition(rankBox.position,
		                                                                        TweenHelper.instance.left,
		                                                                      TweenHelper.TargetType.JUST_X)));
		flow.insert(0.1f, createPosTween(pointsBox, TweenHelper.getTargetPosition(pointsBox.position,
		                                                                        TweenHelper.instance.right,
		                                                                      TweenHelper.TargetType.JUST_X)));

		flow.insert(0.1f, createPosTween(continueButton.transform,
		                                 TweenHelper.getTargetPosition(continueButton.transform.position,
		                                 TweenHelper.instance.right, TweenHelper.TargetType.JUST_X)));
		flow.insert(0.1f, createPosTween(replayButton.transform,
		                                 TweenHelper.getTargetPosition(replayButton.transform.position,
		                                 TweenHelper.instance.left, TweenHelper.TargetType.JUST_X)));

		flow.play();
		while (flow.state != GoTweenState.Complete)
		{
			yield return null;
		}
		flow.destroy();
		tweening = false;
	}
	
	private void onBackButtonClicked()
	{
		App.instance.tweenBack();
	}
	
	/// <summary>
	/// When an interstitial is due and shows, navigation to the fixture menu waits for its
	/// dismissal. If it is not due or fails to show, navigation happens at once. The analytics
	/// events are logged only for unpaid players.
	/// </summary>
	private void onContinueButtonClicked()
	{
		bool paid = SettingsStore.retrieveSetting<bool>(SettingsIds.hasPurchased);

		if (StickUtil.shouldShowInterstitial())
		{
			if (AdsInterstitial.Instance.Show(paid ? AdUnitIds._paidInterstitialAdUnitId : AdUnitIds._interstitialAdUnitId))
			{
				// Register a callback method which will be invoked, when Interstitial has closed.
				AdsInterstitial.Instance.OnInterstitialDismissed += OnInterstitialDismissed;

				if (!paid)
				{
					FlurryAnalytics.logEvent("Show Interstitial", false);
				}
				return;
			}
			if (!paid)
			{
				FlurryAnalytics.logEvent("Interstitial not available", false);
			}
		}
		App.instance.showFanChallengeFixtureMenu();
	}
	/// <summary>
	/// Unsubscribes itself first, so a later interstitial does not also trigger this navigation.
	/// </summary>
	void OnInterstitialDismissed()
	{
		AdsInterstitial.Instance.OnInterstitialDismissed -= OnInterstitialDismissed;

		App.instance.showFanChallengeFixtureMenu();
	}

	private void onReplayButtonClicked()
	{
		StartCoroutine(App.instance.showFanChallengePreMatchMenu());
	}
	
	/// <summary>
	/// Builds the share text from the stored team and level. Both are lower-cased then title-cased
	/// in the current culture, so "CITY FC" becomes "City Fc", and they fill the [TEAM NAME] and
	/// [FAN RANK] placeholders.
	/// </summary>
	private void onFacebookButtonClicked()
	{
		string playerTeam = SettingsStore.retrieveSetting<string>(SettingsIds.fcPlayerTeam);
		playerTeam = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToLower(playerTeam);
		playerTeam = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(playerTeam);
		float playerLevel = SettingsStore.retrieveSetting<float>(SettingsIds.fcPlayerLevel);
		int rankLevel = (int) Mathf.Floor(playerLevel);
		int rankProgress = 0;
		FanChallengePlayerData.parseLevel(playerLevel, ref rankLevel, ref rankProgress);
		string rankName = StringsStore.retrieve("fcLevel" + rankLevel).ToUpper();
		rankName = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToLower(rankName);
		rankName = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(rankName);
		string message = StringsStore.retrieve("bragFCfanrankfb");
		message = message.Replace("[TEAM NAME]", playerTeam);
		message = message.Replace("[FAN RANK]", rankName);

		FacebookManager.instance.postMessage(message);
	}
	
	/// <summary>
	/// Builds the same placeholder text as the Facebook share, from the Twitter template.
	/// </summary>
	private void onTwitterButtonClicked()
	{
		string playerTeam = SettingsStore.retrieveSetting<string>(SettingsIds.fcPlayerTeam);
		playerTeam = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToLower(playerTeam);
		playerTeam = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(playerTeam);
		float playerLevel = SettingsStore.retrieveSetting<float>(SettingsIds.fcPlayerLevel);
		int rankLevel = (int) Mathf.Floor(playerLevel);
		int rankProgress = 0;
		FanChallengePlayerData.parseLevel(playerLevel, ref rankLevel, ref rankProgress);
		string rankName = StringsStore.retrieve("fcLevel" + rankLevel).ToUpper();
		rankName = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToLower(rankName);
		rankName = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(rankName);
		string message = StringsStore.retrieve("bragFCfanranktw");
		message = message.Replace("[TEAM NAME]", playerTeam);
		message = message.Replace("[FAN RANK]", rankName);

		// The two-second countdown is created only once. If it completes while its handler is
		// still attached, the warning overlay appears.
		if (countDown == null)
		{
			countDown = CountDownToAction.createCountdown(2.0f);
			countDown.onComplete += showWarningOnNoTwitter;
		}

		TwitterManager.postMessage(message);
	}
	
	/// <summary>
	/// Detaches from the countdown and opens a single warning overlay. A second call while one is
	/// open does nothing.
	/// </summary>
	private void showWarningOnNoTwitter()
	{
		if (countDown != null)
		{
			countDown.onComplete -= showWarningOnNoTwitter;
		}
		
		if (warningOverlay == null)
		{
			warningOverlay = MenuManager.instance.instantiateWarningOkOverlay();
			warningOverlay.init(StringsStore.retrieve("bragTwitterNotInstalled"));
			warningOverlay.onOkButtonClicked += warningOkButtonClicked;
		}
	}

	/// <summary>
	/// Unhooks and destroys the overlay, then clears the field so a later warning can create a new
	/// one.
	/// </summary>
	private void warningOkButtonClicked()
	{
		warningOverlay.onOkButtonClicked -= warningOkButtonClicked;
		Destroy(warningOverlay.gameObject);
		warningOverlay = null;
	}

	/// <summary>
	/// When the app is paused before the countdown completes, the handler is removed, so the
	/// not-installed warning is not shown.
	/// </summary>
	void OnApplicationPause(bool justPaused)
	{
		if (countDown != null)
		{
			countDown.onComplete -= showWarningOnNoTwitter;
		}
	}
	
	/// <summary>
	/// The warning overlay is a separate object, so it is destroyed when this menu is disabled.
	/// </summary>
	public void OnDisable()
	{
		if (warningOverlay != null)
		{
			Destroy(warningOverlay.gameObject);
			warningOverlay = null;
		}
	}
}
