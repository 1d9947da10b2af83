/*
 * Runs a two-half Fan Challenge match on top of the shared Game loop. init loads the scenario for
 * the match's index and copies its per-half formation, camera and goalkeeper settings into the
 * match data. It then keeps play paused until the intro camera move completes. Message bus events
 * drive the rest: each ball destruction feeds elapsed time to a scripted opponent scorer, and ends
 * the half once time is up and no balls remain. The first half's end shows a half-time overlay and
 * sets halfTimeGone, which the clock maths and showEndTime read. The second half's end leads
 * through the end-game, optional upsell and post-match overlays back to the main menu.
 */
using UnityEngine;
using System.Collections.Generic;

public class FanChallengeGameController : GameController
{
	private WorldDomHUD worldDomHUD;
	private WorldDomHalfTimeOverlay worldDomHalfTimeOverlay;
	private FanChallengePauseOverlay pauseOverlay;
	private FanChallengeEndGameOverlay fanChallengeEndGameOverlay;
	private PostMatchUpsellOverlay postMatchUpsellOverlay;
	private FanChallengeOpponentScorer opponentScorer;
	/// <summary>
	/// False during the first half; once set, goal and opponent times add a full half length, and
	/// the next showEndTime ends the match instead of starting half time.
	/// </summary>
	private bool halfTimeGone = false;
	/// <summary>
	/// Static, so the count of consecutive losses carries over from one match to the next; endGame
	/// updates it and showPostMatchUpsellOverlay clears it.
	/// </summary>
	private static int sLossStreak = 0;
	private static readonly int sNumLossesForPostMatchUpsell = 2;
	private static Dictionary<int, FanChallengeScenarioData> scenarios;
	
	/// <summary>
	/// Loaded from the store on first access and cached statically for every later match.
	/// </summary>
	private static Dictionary<int, FanChallengeScenarioData> Scenarios
	{
		get
		{
			if (null == scenarios)
			{
				scenarios = FanChallengeScenariosStore.retrieveAllScenarios();
			}
			
			return scenarios;
		}
	}
	
	public override void init(Match match, BallManager ballManager, Game game, GoalKeeper goalKeeper, SoccerPlayer player)
	{
		base.init(match, ballManager, game, goalKeeper, player);

		// Each half lasts fanChallengeTime; the second half gets the same amount added back
		// through Game.resumeGame.
		match.time = GameConfig.fanChallengeTime;
		match.playerNumGoals = 0;
		match.opponentNumGoals = 0;
		match.playerGoalTimes = new List<int>();
		
		FanChallengeScenarioData currentScenario = null;
		
		// Reading Scenarios here fills the cache, so the fallback branch can read the scenarios
		// field directly.
		if(Scenarios.ContainsKey(match.matchConfig.worldDomIndex)) {
			
			currentScenario = Scenarios[match.matchConfig.worldDomIndex];

			int fanRank = 0;
			int rankProgress = 0;
			
			// The stored player level is split into a rank and progress; a rank that differs from
			// the scenario's only logs a warning, and the scenario is still used.
			FanChallengePlayerData.parseLevel(SettingsStore.retrieveSetting<float>(SettingsIds.fcPlayerLevel), ref fanRank, ref rankProgress);

			if (fanRank != currentScenario.fanRank)
			{
				Debug.LogWarning("FanRank is " + fanRank + " but scenario is for " + currentScenario.fanRank);
			}
		}
		else {
			
			Debug.LogWarning("No FC Scenario with id = " + match.matchConfig.worldDomIndex + ", defaulting to scenario 1");
			
			currentScenario = scenarios[1];
		}

		match.matchConfig.matchData.firstHalfFormationId = currentScenario.firstHalfFormationId;
		match.matchConfig.matchData.firstHalfCameraId = currentScenario.firstHalfCameraId;
		match.matchConfig.matchData.firstHalfGKSideSpeed = currentScenario.firstHalfGKSideSpeed;
		match.matchConfig.matchData.firstHalfGKSpeed = currentScenario.firstHalfGKSpeed;
		match.matchConfig.matchData.firstHalfGKDiveLength = currentScenario.firstHalfGKDiveLength;
		
		match.matchConfig.matchData.secondHalfFormationId = currentScenario.secondHalfFormationId;
		match.matchConfig.matchData.secondHalfCameraId = currentScenario.secondHalfCameraId;
		match.matchConfig.matchData.secondHalfGKSideSpeed = currentScenario.secondHalfGKSideSpeed;
		match.matchConfig.matchData.secondHalfGKSpeed = currentScenario.secondHalfGKSpeed;
		match.matchConfig.matchData.secondHalfGKDiveLength = currentScenario.secondHalfGKDiveLength;
		
		// The live goalkeeper values start from the first-half set; configureSecondHalfOnContinue
		// swaps in the second-half set.
		match.matchConfig.matchData.gkSideSpeed = match.matchConfig.matchData.firstHalfGKSideSpeed;
		match.matchConfig.matchData.gkSpeed = match.matchConfig.matchData.firstHalfGKSpeed;
		match.matchConfig.matchData.gkDiveLength = match.matchConfig.matchData.firstHalfGKDiveLength;
		
		// Opponent goals are scripted: their times come from the match, and getScore releases them
		// as elapsed time passes.
		opponentScorer = new FanChallengeOpponentScorer(match.opponentGoalTimes);
		
		worldDomHUD = EntityManager.instance.instantiateWorldDomHUD();
		worldDomHUD.init(match);
		
		CameraPosition cameraPosition = game.createFormation(match.matchConfig.matchData.firstHalfFormationId, match.matchConfig.matchData.firstHalfCameraId);
		ballManager.transform.position  = cameraPosition.cameraPosition;
		// Only the camera's yaw is applied, so the ball spawner stays level while facing the same
		// way as the camera.
		ballManager.transform.rotation = Quaternion.Euler(0, cameraPosition.cameraRotation.eulerAngles.y, 0);
		
		game.gameCamera.startCamera(cameraPosition.cameraPosition, cameraPosition.cameraRotation);
		// Play starts only after the intro camera move finishes; the handler unsubscribes itself
		// so later camera moves do not start the game again.
		game.gameCamera.onComplete += initGameOnGameCameraComplete;
		
		goalKeeper.transform.position = cameraPosition.goalkeeperPosition;
		goalKeeper.setGKPosition(cameraPosition.cameraPosition, cameraPosition.goalkeeperPosition);
		
		MessageBus.instance.BallDestroyed += ballDestroyed;
		MessageBus.instance.BallInGoal += ballInGoal;
		AudioManager.instance.startCrowd();

		// This pause is dispatched before the controller's own pause handler is subscribed, so it
		// pauses Game without opening the pause overlay.
		MessageBus.instance.dispatchGamePaused(true);
		
		MessageBus.instance.BallHitGoalPost += ballHitGoalPost;
		MessageBus.instance.BallHitGoalCrossBar += ballHitGoalCrossBar;
		MessageBus.instance.BallCloseToPost += ballCloseToPost;
		MessageBus.instance.BallMissedGoalPost += ballMissedGoalPost;
	}
	
	private void initGameOnGameCameraComplete()
	{
		game.gameCamera.onComplete -= initGameOnGameCameraComplete;

		// The how-to overlay appears only when the stored flag is unset; the flag is stored before
		// showing it, so this path shows it once.
		if (SettingsStore.retrieveSetting<bool>(SettingsIds.hasShownHowTo))
		{
			startGame();
		}
		else
		{
			SettingsStore.storeSetting(SettingsIds.hasShownHowTo, true);
			showHowToPlay(startGame);
		}

		Dictionary<string, string> param = new Dictionary<string, string>()
		{
			{ "level", match.matchConfig.worldDomIndex.ToString() },
		};
		FlurryAnalytics.logEventWithParameters("Fan Challenge Game - Started", param, false);
	}
	
	private void showHowToPlay(System.Action callback)
	{
		// howToPlayOverlay is inherited; the continue callback is expected to destroy it, as
		// startGame and resumeGameOnHowToPlayComplete both do.
		howToPlayOverlay = EntityManager.instance.instantiateHowToPlayOverlay();
		howToPlayOverlay.init();
		howToPlayOverlay.onContinueButtonClick += callback; 
		// Unsubscribing before pausing keeps this pause from also opening the pause overlay; the
		// continue callback subscribes again after resuming.
		MessageBus.instance.GamePaused -= gamePaused;
		MessageBus.instance.dispatchGamePaused(true);
	}
	
	private void resumeGameOnHowToPlayComplete()
	{
		if (null != howToPlayOverlay)
		{
			howToPlayOverlay.onContinueButtonClick = null;
			UnityEngine.Object.Destroy(howToPlayOverlay.gameObject);
		}
		
		// Resume is dispatched before subscribing again, and gamePaused acts only on true in any
		// case.
		MessageBus.instance.dispatchGamePaused(false);
		MessageBus.instance.GamePaused += gamePaused;
	}
	
	private void startGame()
	{
		if (null != howToPlayOverlay)
		{
			howToPlayOverlay.onContinueButtonClick = null;
			UnityEngine.Object.Destroy(howToPlayOverlay.gameObject);
		}
		
		MessageBus.instance.dispatchGamePaused(false);
		MessageBus.instance.GamePaused += gamePaused;
		
		// Deliveries begin only here, after any first-time tutorial has been dismissed.
		ballManager.init(match.matchConfig.bootsData);
	}
	
	/// <summary>
	/// Only a pause opens the overlay; when it reports a resume, resumeMatch detaches and destroys
	/// it.
	/// </summary>
	public override void gamePaused(bool isPause)
	{
		
		if (isPause)
		{
			pauseOverlay = EntityManager.instance.instantiateFanChallengePauseOverlay();
			pauseOverlay.init(game, match.playerNumGoals, match.opponentNumGoals);
			pauseOverlay.onResume += resumeMatch;
		}
		
	}
	
	/// <summary>
	/// Game calls this on every unpaused frame once the clock reaches zero. While balls remain, the
	/// half is not cut short: hasToEnd is set, and ballDestroyed ends the half when the last ball
	/// is gone.
	/// </summary>
	public override void endTime()
	{
		base.endTime();
		
		if (!ballManager.hasMoreBalls)
		{
			// The whistle is skipped once a golden ball has been delivered.
			if (!hasShownGoldenBall)
			{
				AudioManager.instance.play(AudioIds.RefereeWhistle);
			}
			showEndTime();
		}
		else
		{
			hasToEnd = true;
		}
	}
	
	private void ballDestroyed(Ball b)
	{
		// Elapsed seconds across both halves: with fanChallengeTime 60 and 20 seconds left in the
		// second half, time is 60 - 20 + 60 = 100.
		float time = GameConfig.fanChallengeTime - match.time;
		if (halfTimeGone)
		{
			time += GameConfig.fanChallengeTime;
		}
		
		// getScore can release up to two goals per call; the HUD score call is made once whenever
		// the total rises.
		int score = opponentScorer.getScore(time);
		if (match.opponentNumGoals < score)
		{
			match.opponentNumGoals = score;
			worldDomHUD.score(false, true);
		}
		
		// Ends the half after the last ball once endTime or startDraw has set hasToEnd; the flag
		// is cleared first so the second half starts without it.
		if (hasToEnd && !ballManager.hasMoreBalls)
		{
			if (!hasShownGoldenBall)
			{
				AudioManager.instance.play(AudioIds.RefereeWhistle);
			}
			hasToEnd = false;
			showEndTime();
		}
		else if (hasToShowHowToPlay)
		{
			// A tutorial requested during play waits until the current ball is gone. It resumes
			// through resumeGameOnHowToPlayComplete rather than startGame, so the ball manager is
			// not initialised again.
			hasToShowHowToPlay = false;
			showHowToPlay(resumeGameOnHowToPlayComplete);
		}
	}
	
	private void showEndTime()
	{
		// Reached once per half: the first call starts half time, and the second ends the match.
		if (halfTimeGone)
		{
			// force the opponent score to the total for the match
			if (match.opponentNumGoals < match.opponentTargetNumGoals)
			{
				// Example: with a target of 3 and only 2 released by the scorer, the final score
				// shows 3 for the opponent.
				worldDomHUD.score(false, true);
				match.opponentNumGoals = match.opponentTargetNumGoals;
			}
			
			// endGame runs first; the pause handler is then removed, so the final pause opens no
			// pause overlay.
			endGame();
			MessageBus.instance.GamePaused -= gamePaused;
			MessageBus.instance.dispatchGamePaused(true);
		}
		else
		{
			halfTimeGone = true;
			worldDomHUD.deactivateApartFromScorecard();
			worldDomHalfTimeOverlay = EntityManager.instance.instantiateWorldDomHalfTimeOverlay();
			worldDomHalfTimeOverlay.init(match);
			// Play resumes only when the player continues, through startSecondHalf and then the
			// second camera move.
			worldDomHalfTimeOverlay.onContinueButtonClicked += startSecondHalf;
			MessageBus.instance.GamePaused -= gamePaused;
			MessageBus.instance.dispatchGamePaused(true);
			
			// An interstitial is requested at half time when StickUtil allows it; the ad unit
			// depends on whether a purchase has been made.
			if (StickUtil.willShowInterstitial())
			{
				bool hasPurchased = SettingsStore.retrieveSetting<bool>(SettingsIds.hasPurchased);
				
				GarteNo.Ads.AdsInterstitial.Instance.Request(hasPurchased ? AdUnitIds._paidInterstitialAdUnitId : AdUnitIds._interstitialAdUnitId);
			}
		}
	}
	
	private void startSecondHalf()
	{
		if (null != worldDomHalfTimeOverlay)
		{
			UnityEngine.Object.Destroy(worldDomHalfTimeOverlay.gameObject);
		}
		
		worldDomHUD.reactivate();
		
		configureSecondHalfOnContinue();
	}
	
	/// <summary>
	/// Returns the first boot after the current one that neither PurchaseStore nor Unibiller
	/// reports as owned. If the current id is not found, the search starts after index 0. An empty
	/// string means every later boot is owned. Example: boots A, B, C with A current and B owned
	/// gives C.
	/// </summary>
	private string retrieveUpsellBootId()
	{
		BootsData[] boots = BootsStore.retrieveBoots();
		
		string currentBootId = SettingsStore.retrieveSetting<string>(SettingsIds.bootId);
		int currentBootIndex = 0;
		string upsellBootId = string.Empty;
		
		for (int i = 0; i < boots.Length; i++)
		{
			if (boots[i].id == currentBootId)
			{
				currentBootIndex = i;
				break;
			}
		}
		
		for (int u = currentBootIndex + 1; u < boots.Length; u++)
		{
			bool hasBoot = PurchaseStore.retrievePurchase(boots[u].id) || (Unibiller.GetPurchaseCount(boots[u].purchaseId) > 0);
			
			if (!hasBoot)
			{
				upsellBootId = boots[u].id;
				break;
			}
		}
		
		return upsellBootId;
	}
	
	/// <summary>
	/// Unpauses, shows the HUD again and starts the golden-ball draw.
	/// </summary>
	private void resumeGameOnDrawContinue()
	{
		MessageBus.instance.dispatchGamePaused(false);
		MessageBus.instance.GamePaused += gamePaused;
		
		worldDomHUD.gameObject.SetActive(true);
		startDraw();
	}
	
	private void configureSecondHalfOnContinue()
	{
		// The live goalkeeper values are switched before the new formation is built, so the second
		// half plays with the second-half settings.
		match.matchConfig.matchData.gkSideSpeed = match.matchConfig.matchData.secondHalfGKSideSpeed;
		match.matchConfig.matchData.gkSpeed = match.matchConfig.matchData.secondHalfGKSpeed;
		match.matchConfig.matchData.gkDiveLength = match.matchConfig.matchData.secondHalfGKDiveLength;
		CameraPosition cameraPosition = game.createFormation(match.matchConfig.matchData.secondHalfFormationId, match.matchConfig.matchData.secondHalfCameraId);
		ballManager.transform.position  = cameraPosition.cameraPosition;
		ballManager.transform.rotation = Quaternion.Euler(0, cameraPosition.cameraRotation.eulerAngles.y, 0);
		
		game.gameCamera.startCamera(cameraPosition.cameraPosition, cameraPosition.cameraRotation);
		// The second half resumes only once this camera move completes.
		game.gameCamera.onComplete += startSecondHalfOnGameCameraComplete;

		goalKeeper.transform.position = cameraPosition.goalkeeperPosition;
		goalKeeper.setGKPosition(cameraPosition.cameraPosition, cameraPosition.goalkeeperPosition);
	}
	
	private void startSecondHalfOnGameCameraComplete()
	{
		game.gameCamera.onComplete -= startSecondHalfOnGameCameraComplete;

		worldDomHUD.gameObject.SetActive(true);
		// match.time was clamped to zero at the end of the first half, so adding fanChallengeTime
		// gives a second half of the same length; resumeGame also unpauses Game directly.
		game.resumeGame(GameConfig.fanChallengeTime);
		
		MessageBus.instance.dispatchGamePaused(false);
		MessageBus.instance.GamePaused += gamePaused;
		
		worldDomHUD.secondHalfStarted();
	}
	
	private void showScoreOverlay()
	{
		// A forfeited match skips the end-game score overlay and goes straight to the upsell step.
		if (!match.hasForfeited)
		{
			fanChallengeEndGameOverlay = EntityManager.instance.instantiateFanChallengeEndGameOverlay();
			fanChallengeEndGameOverlay.init(match);
			fanChallengeEndGameOverlay.onComplete += showPostMatchUpsellOverlay;
		}
		else
		{
			showPostMatchUpsellOverlay();
		}
	}
	
	private void showPostMatchUpsellOverlay()
	{
		// The HUD may already be gone, because forfeit destroys it and nulls the field before
		// endGame.
		if (null != worldDomHUD)
		{
			worldDomHUD.gameObject.SetActive(false);
		}
		
		bool showUpsell = false;
		
		// Example: two losses in a row bring the streak to 2, which clears it and lets shouldShow
		// decide. If shouldShow declines, the post-match overlay follows at once.
		if (sLossStreak >= sNumLossesForPostMatchUpsell)
		{
			showUpsell = true;
			sLossStreak = 0;
		}
		
		BootsData boot = null;
		BootsData nextBoot = null;
		PostMatchUpsellOverlay.BootSuggestMode bootSuggestMode = PostMatchUpsellOverlay.BootSuggestMode.NONE;
		
		if (showUpsell)
		{
			showUpsell = PostMatchUpsellOverlay.shouldShow(ref boot, ref nextBoot, ref bootSuggestMode);
		}
		if (showUpsell)
		{
			postMatchUpsellOverlay = EntityManager.instance.instantiatePostMatchUpsellOverlay();
			postMatchUpsellOverlay.init(boot, nextBoot, bootSuggestMode);
			postMatchUpsellOverlay.onContinueClicked += showPostMatchOverlay;
		}
		else
		{
			showPostMatchOverlay();
		}
		
		// This also runs as the end-game overlay's onComplete handler, so that overlay is
		// destroyed only after the next overlay exists.
		if (null != fanChallengeEndGameOverlay)
		{
			UnityEngine.Object.Destroy(fanChallengeEndGameOverlay.gameObject);
		}
	}
	
	private void showPostMatchOverlay()
	{
		if (null != postMatchUpsellOverlay)
		{
			UnityEngine.Object.Destroy(postMatchUpsellOverlay.gameObject);
		}
		
		AudioManager.instance.stopCrowd();
		FanChallengePostMatchOverlay postMatchOverlay = EntityManager.instance.instantiateFanChallengePostMatchOverlay();
		postMatchOverlay.init(match);
		// Adds this game to the stored count of games played.
		SettingsStore.storeSetting(SettingsIds.numberOfGames, SettingsStore.retrieveSetting<int>(SettingsIds.numberOfGames)+1);
		// Continuing leaves through Game.returnToMainMenu, which marks the match as forfeited
		// before loading the main scene.
		postMatchOverlay.onContinueButtonClick += onEnd;
	}
	
	private void resumeMatch()
	{
		// Only detaches and destroys the overlay; no resume message is dispatched here.
		pauseOverlay.onResume -= resumeMatch;
		UnityEngine.Object.Destroy(pauseOverlay.gameObject);
	}
	
	private void onEnd()
	{
		game.returnToMainMenu();
	}
	
	private void endGame()
	{
		// A win or a draw resets the streak; any loss extends it, including a forfeit while
		// behind.
		if (match.playerNumGoals >= match.opponentNumGoals)
		{
			sLossStreak = 0;
		}
		else
		{
			sLossStreak++;
		}
		
		Dictionary<string, string> param = new Dictionary<string, string>()
		{
			{ "score", match.playerNumGoals + " : " + match.opponentNumGoals },
		};
		FlurryAnalytics.logEventWithParameters("Fan Challenge - Level finished", param, false);
			
		showScoreOverlay();
	}

	public override void ballInGoal(Ball b)
	{
		worldDomHUD.playAnimation();
		worldDomHUD.score(true, false);
		
		// Whole seconds elapsed across both halves: 12.7 seconds left in a first half of 60 gives
		// 60 - 12 = 48. The goal count itself is incremented by Game's own BallInGoal listener.
		int goalTime = GameConfig.fanChallengeTime - (int)match.time;
		
		if (halfTimeGone)
		{
			goalTime += GameConfig.fanChallengeTime;
		}
		match.playerGoalTimes.Add(goalTime);
		
		if (b.isGolden)
		{
			// Granted once; the setting holds the strings "true" or "false".
			if (SettingsStore.retrieveSetting<string>(SettingsIds.hasScoredGoldWD).Equals("false"))
			{
				SSAchievementManager.instance.updateAchievement(AchievementIds.goldenGoal, 100f);
				SettingsStore.storeSetting(SettingsIds.hasScoredGoldWD, "true");
			}
		}
	}
	
	public void startDraw()
	{
		AudioManager.instance.startHeartbeat();
		
		// Marking the golden ball as shown silences the end whistle, and hasToEnd makes the next
		// ballDestroyed with no balls left end the half or match.
		hasShownGoldenBall = true;
		hasToEnd = true;
		
		ballManager.instantiateGoldenBall();
		
		// The opponent score stays fixed for the rest of the match.
		opponentScorer.stopScoring();
	}
	
	/// <summary>
	/// The four miss handlers differ only in the string key shown at the ball's screen position.
	/// </summary>
	public void ballHitGoalPost(Vector2 screenPosition)
	{
		string text = StringsStore.retrieve("hitThePost");
		worldDomHUD.showMissedTitle(screenPosition, text);
	}
	
	public void ballHitGoalCrossBar(Vector2 screenPosition)
	{
		string text = StringsStore.retrieve("hitTheCrossbar");
		worldDomHUD.showMissedTitle(screenPosition, text);
	}
	
	public void ballCloseToPost(Vector2 screenPosition)
	{
		string text = StringsStore.retrieve("soClose");
		worldDomHUD.showMissedTitle(screenPosition, text);
	}
	
	public void ballMissedGoalPost(Vector2 screenPosition)
	{
		string text = StringsStore.retrieve("missGoal");
		worldDomHUD.showMissedTitle(screenPosition, text);
	}
	
	public override void forfeit()
	{
		// Game.forfeit has already set match.hasForfeited, so endGame below skips the score
		// overlay.
		base.forfeit();
		
		if (null != worldDomHUD)
		{
			// Nulled after destroying so that showPostMatchUpsellOverlay skips hiding it.
			UnityEngine.Object.Destroy(worldDomHUD.gameObject);
			worldDomHUD = null;
		}
		
		UnityEngine.Object.Destroy(pauseOverlay.gameObject);
		// Updates the loss streak and continues through the upsell and post-match overlays.
		endGame();
	}
}
