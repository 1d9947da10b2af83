/*
 * Runs one World Domination match: two timed halves with their own goalkeeper settings and
 * formations, an opponent score that grows with elapsed match time, a golden-ball decider on a
 * draw, and then result scoring, saving and a chain of end overlays. init sets up the first half
 * and subscribes to message-bus events, and each camera intro finishes in a one-shot callback that
 * starts or resumes play. ballDestroyed settles the opponent score after every ball and drives
 * showEndTime, which starts the second half, offers the draw decider, or calls endGame. Overlays
 * hand control on through their button events in this order: endGame, showDominatedOverlay, an
 * optional upsell, the post-match overlay, then onEnd. WorldDomOpponentScorer holds the opponent's
 * goal count, and ParameterSwipeHit turns a finger swipe into a shot with loft, spin and steerable
 * curve.
 */
using UnityEngine;
using System.Collections.Generic;
using GarteNo.Ads;

/// <summary>
/// Match flow for World Domination levels, built on inherited GameController state such as match,
/// game, ballManager, goalKeeper, hasToEnd, hasShownGoldenBall, hasToShowHowToPlay and
/// howToPlayOverlay.
/// </summary>
public class WorldDomGameController : GameController
{
	/// <summary>
	/// Star rating set only in endGame, and only when the goal difference is at least 1, so draws
	/// and losses leave it at its default 0.
	/// </summary>
	private int stars;
	private WorldDomHUD worldDomHUD;
	private WorldDomHalfTimeOverlay worldDomHalfTimeOverlay;
	private WorldDomDrawOverlay worldDomDrawOverlay;
	private WorldDomPauseOverlay worldDomPauseOverlay;
	private WorldDomEndGameOverlay worldDomEndGameOverlay;
	private PostMatchUpsellOverlay postMatchUpsellOverlay;
	private WorldDomOpponentScorer opponentScorer;
	/// <summary>
	/// False through the first half and set true when first-half time runs out; it makes
	/// ballDestroyed count first-half time and makes showEndTime treat the next expiry as full
	/// time.
	/// </summary>
	private bool halfTimeGone = false;
	
	// Special frequency capping for the 2 losses of WD post-match upsell
	private static int sLossStreak = 0;
	/// <summary>
	/// Static, like the streak counter, so it survives the scene reload done by restartMatch; -1
	/// means no match has finished yet, so the first loss always starts a new streak.
	/// </summary>
	private static int sLastMatchLevel = -1;
	private static readonly int sNumLossesForPostMatchUpsell = 2;
	
	public override void init(Match match, BallManager ballManager, Game game, GoalKeeper goalKeeper, SoccerPlayer player)
	{
		base.init(match, ballManager, game, goalKeeper, player);
		// Clock, scores and goalkeeper values are reset here because the active gk fields are
		// overwritten with second-half values later in the match.
		match.time = GameConfig.worldDomTime;
		match.playerNumGoals = 0;
		match.opponentNumGoals = 0;
		
		match.matchConfig.matchData.gkSideSpeed = match.matchConfig.matchData.firstHalfGKSideSpeed;
		match.matchConfig.matchData.gkSpeed = match.matchConfig.matchData.firstHalfGKSpeed;
		match.matchConfig.matchData.gkDiveLength = match.matchConfig.matchData.firstHalfGKDiveLength;
		
		// One scorer spans both halves, so its clock is the full match length of two halves.
		opponentScorer = new WorldDomOpponentScorer(match.opponentTargetNumGoals, GameConfig.worldDomTime * 2);
		worldDomHUD = EntityManager.instance.instantiateWorldDomHUD();
		worldDomHUD.init(match);
		
		CameraPosition cameraPosition = game.createFormation(match.matchConfig.matchData.firstHalfFormationId, match.matchConfig.matchData.firstHalfCameraId);
		ballManager.transform.position = cameraPosition.cameraPosition;
		// Only the camera's yaw is copied, so the ball manager faces the same way as the camera
		// but stays level.
		ballManager.transform.rotation = Quaternion.Euler(0f, cameraPosition.cameraRotation.eulerAngles.y, 0f);
		game.gameCamera.startCamera(cameraPosition.cameraPosition, cameraPosition.cameraRotation);
		// The handler removes itself on completion, so this subscription fires once per camera
		// intro.
		game.gameCamera.onComplete += initGameOnGameCameraComplete;
		
		goalKeeper.transform.position = cameraPosition.goalkeeperPosition;
		goalKeeper.setGKPosition(cameraPosition.cameraPosition, cameraPosition.goalkeeperPosition);
		MessageBus.instance.BallDestroyed += ballDestroyed;
		MessageBus.instance.BallInGoal += ballInGoal;
		AudioManager.instance.startCrowd();
		// Holds play during the camera intro; startGame dispatches the matching unpause.
		MessageBus.instance.dispatchGamePaused(true);
		
		MessageBus.instance.BallHitGoalPost += ballHitGoalPost;
		MessageBus.instance.BallHitGoalCrossBar += ballHitGoalCrossBar;
		MessageBus.instance.BallCloseToPost += ballCloseToPost;
		MessageBus.instance.BallMissedGoalPost += ballMissedGoalPost;
	}
	
	/// <summary>
	/// The how-to flag is stored before the overlay opens, so the overlay appears on the first
	/// match only, with startGame as its continue action; otherwise play starts at once.
	/// </summary>
	private void initGameOnGameCameraComplete()
	{
		game.gameCamera.onComplete -= initGameOnGameCameraComplete;
		if (SettingsStore.retrieveSetting<bool>(SettingsIds.hasShownHowTo))
		{
			startGame();
		}
		else
		{
			SettingsStore.storeSetting(SettingsIds.hasShownHowTo, true);
			showHowToPlay(startGame);
		}
		string eventId = "World Domination - Started";
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("level", match.matchConfig.worldDomIndex.ToString());
		FlurryAnalytics.logEventWithParameters(eventId, parameters, false);
	}
	
	/// <summary>
	/// gamePaused is unsubscribed before the pause is dispatched, so no pause overlay is created on
	/// top of the how-to overlay; the callback must re-subscribe it.
	/// </summary>
	private void showHowToPlay(System.Action callback)
	{
		howToPlayOverlay = EntityManager.instance.instantiateHowToPlayOverlay();
		howToPlayOverlay.init();
		howToPlayOverlay.onContinueButtonClick += callback;
		MessageBus.instance.GamePaused -= gamePaused;
		MessageBus.instance.dispatchGamePaused(true);
	}
	
	/// <summary>
	/// Continue action when the how-to overlay is shown mid-match; unlike startGame it does not
	/// re-initialise the ball manager.
	/// </summary>
	private void resumeGameOnHowToPlayComplete()
	{
		if(howToPlayOverlay != null)
		{
			howToPlayOverlay.onContinueButtonClick = null;
			UnityEngine.Object.Destroy(howToPlayOverlay.gameObject);
		}
			MessageBus.instance.dispatchGamePaused(false);
		MessageBus.instance.GamePaused += gamePaused;
		
	}
	
	/// <summary>
	/// Clears the continue callback before destroying the overlay so it cannot fire again,
	/// unpauses, restores pause handling and hands the boots data to the ball manager to begin
	/// supplying balls.
	/// </summary>
	private void startGame()
	{
		if(howToPlayOverlay != null)
		{
			howToPlayOverlay.onContinueButtonClick = null;
			UnityEngine.Object.Destroy(howToPlayOverlay.gameObject);
		}
		
		MessageBus.instance.dispatchGamePaused(false);
		MessageBus.instance.GamePaused += gamePaused;
		
		ballManager.init(match.matchConfig.bootsData);
	}
	
	/// <summary>
	/// Only a pause request builds an overlay, and a new one is built on each request; unpausing is
	/// left to the overlay's own resume and restart events.
	/// </summary>
	public override void gamePaused(bool isPause)
	{
		if(isPause == true)
		{
			worldDomPauseOverlay = EntityManager.instance.instantiateWorldDomPauseOverlay();
			worldDomPauseOverlay.init(game, match.playerNumGoals, match.opponentNumGoals);
			worldDomPauseOverlay.onRestart += restartMatch;
			worldDomPauseOverlay.onResume += resumeMatch;
		}
	}
	
	/// <summary>
	/// If no ball remains the period ends at once; otherwise hasToEnd defers the end until
	/// ballDestroyed sees the last ball gone. The whistle is skipped during the golden-ball
	/// decider.
	/// </summary>
	public override void endTime()
	{
		base.endTime();
		if (ballManager.hasMoreBalls == false)
		{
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
	
	/// <summary>
	/// Elapsed match time is this half's used time plus a full half once the second half has begun;
	/// for example, with a 60-second half and 45 seconds left in the second half, the scorer is
	/// asked about 15 + 60 = 75 seconds of 120.
	/// </summary>
	private void ballDestroyed(Ball b)
	{
		float totalTime = GameConfig.worldDomTime - match.time;
		
		if (halfTimeGone)
		{
			totalTime += GameConfig.worldDomTime;
		}
		
		// The opponent score only changes here, between shots, and the scorer raises it by at most
		// one per call.
		int score = opponentScorer.getScore(totalTime);
		if (match.opponentNumGoals < score)
		{
			match.opponentNumGoals = score;
			worldDomHUD.score(false, true);
		}
		
		// A deferred end takes priority; a pending how-to request is only served when the match
		// carries on.
		if (hasToEnd == true && ballManager.hasMoreBalls == false)
		{
			if (!hasShownGoldenBall)
        {
            AudioManager.instance.play(AudioIds.RefereeWhistle);
        }
			hasToEnd = false;
			showEndTime();
		}
		else
		{
		
		if(hasToShowHowToPlay == true)
		{
			hasToShowHowToPlay = false;
			showHowToPlay(resumeGameOnHowToPlayComplete);
		}
		}
	}
	
	/// <summary>
	/// At full time a draw with no golden ball yet shown offers the decider; any other result,
	/// including a draw after the golden ball, ends the match. At first-half expiry it shows the
	/// half-time overlay instead.
	/// </summary>
	private void showEndTime()
	{
		if (halfTimeGone)
		{
			worldDomHUD.gameObject.SetActive(false);
			
			if (match.playerNumGoals == match.opponentNumGoals && !hasShownGoldenBall)
			{
				worldDomDrawOverlay = EntityManager.instance.instantiateWorldDomTieOverlay();
				worldDomDrawOverlay.init();
				worldDomDrawOverlay.onContinueButtonClicked += resumeGameOnDrawContinue;
			}
			else
			{
				if (hasShownGoldenBall)
				{
					AudioManager.instance.stopHeartbeat();
				}
				
				endGame();
			}
			
			MessageBus.instance.GamePaused -= gamePaused;
			MessageBus.instance.dispatchGamePaused(true);
		}
		else
		{
			halfTimeGone = true;
			worldDomHUD.deactivateApartFromScorecard();
			worldDomHalfTimeOverlay = EntityManager.instance.instantiateWorldDomHalfTimeOverlay();
			worldDomHalfTimeOverlay.init(match);
			worldDomHalfTimeOverlay.onContinueButtonClicked += startSecondHalf;
			MessageBus.instance.GamePaused -= gamePaused;
			MessageBus.instance.dispatchGamePaused(true);
			
			// An interstitial is requested at half time, with the ad unit chosen by purchase
			// state, ahead of onEnd, which calls Show.
			if (StickUtil.willShowInterstitial())
			{
				bool hasPurchased = SettingsStore.retrieveSetting<bool>(SettingsIds.hasPurchased);
				string adUnitId_InterstitialPaidVersion = AdUnitIds._paidInterstitialAdUnitId;
				string adUnitId_InterstitialFreeVersion = AdUnitIds._interstitialAdUnitId;
				
				AdsInterstitial.Instance.Request(hasPurchased ?
					adUnitId_InterstitialPaidVersion : adUnitId_InterstitialFreeVersion);
			}
		}
	}
	
	/// <summary>
	/// Second-half set-up only begins once the player dismisses the half-time overlay.
	/// </summary>
	private void startSecondHalf()
	{
		if (worldDomHalfTimeOverlay != null)
		{
			UnityEngine.Object.Destroy(worldDomHalfTimeOverlay.gameObject);
		}
		
		worldDomHUD.reactivate();
		
		// Start tactics change after the end of the first half
		configureSecondHalfOnContinue();
	}
	
	/// <summary>
	/// Continuing from the draw overlay unpauses, restores the HUD and launches the golden-ball
	/// decider.
	/// </summary>
	private void resumeGameOnDrawContinue()
	{
		if (worldDomDrawOverlay != null)
		{
			UnityEngine.Object.Destroy(worldDomDrawOverlay.gameObject);
		}
		
		MessageBus.instance.dispatchGamePaused(false);
		MessageBus.instance.GamePaused += gamePaused;
		
		worldDomHUD.gameObject.SetActive(true);
		
		startDraw();
	}
	
	/// <summary>
	/// Mirrors the first-half set-up in init with the second-half goalkeeper values, formation and
	/// camera; play resumes when the camera intro completes.
	/// </summary>
	private void configureSecondHalfOnContinue()
	{
		match.matchConfig.matchData.gkSideSpeed = match.matchConfig.matchData.secondHalfGKSideSpeed;
		match.matchConfig.matchData.gkSpeed = match.matchConfig.matchData.secondHalfGKSpeed;
		match.matchConfig.matchData.gkDiveLength = match.matchConfig.matchData.secondHalfGKDiveLength;
		
		CameraPosition cameraPosition = game.createFormation(match.matchConfig.matchData.secondHalfFormationId, match.matchConfig.matchData.secondHalfCameraId);
		ballManager.transform.position = cameraPosition.cameraPosition;
		ballManager.transform.rotation = Quaternion.Euler(0f, cameraPosition.cameraRotation.eulerAngles.y, 0f);
		game.gameCamera.startCamera(cameraPosition.cameraPosition, cameraPosition.cameraRotation);
		game.gameCamera.onComplete += startSecondHalfOnGameCameraComplete;
		
		goalKeeper.transform.position = cameraPosition.goalkeeperPosition;
		goalKeeper.setGKPosition(cameraPosition.cameraPosition, cameraPosition.goalkeeperPosition);
	}
	
	/// <summary>
	/// Unsubscribes first so this handler runs once, then restarts play with one half's length and
	/// restores pause handling.
	/// </summary>
	private void startSecondHalfOnGameCameraComplete()
	{
		game.gameCamera.onComplete -= startSecondHalfOnGameCameraComplete;
		worldDomHUD.gameObject.SetActive(true);
		game.resumeGame(GameConfig.worldDomTime);
		
		MessageBus.instance.dispatchGamePaused(false);
		MessageBus.instance.GamePaused += gamePaused;
		
		worldDomHUD.secondHalfStarted();
	}
	
	private void showDominatedOverlay()
	{
		worldDomEndGameOverlay = EntityManager.instance.instantiateWorldDomEndGameOverlay();
		worldDomEndGameOverlay.init(match, stars);
		worldDomEndGameOverlay.onComplete += showPostMatchUpsellOverlay;
		
	}
	
	/// <summary>
	/// The upsell is considered only once the loss streak reaches the threshold, and the streak
	/// resets to 0 then even if shouldShow declines; for example, two losses in a row on one level
	/// give a streak of 2 and one chance at the upsell.
	/// </summary>
	private void showPostMatchUpsellOverlay()
	{
		// Destroy the WDDominated overlay
		if (worldDomEndGameOverlay != null)
		{
			UnityEngine.Object.Destroy(worldDomEndGameOverlay.gameObject);
		}
		
		bool showUpsell = false;
		if (sLossStreak >= sNumLossesForPostMatchUpsell)
		{
			showUpsell = true;
			sLossStreak = 0;
		}
		
		BootsData currentBootsData = null;
		BootsData bootsDataToSuggest = null;
		PostMatchUpsellOverlay.BootSuggestMode bootSuggestMode = PostMatchUpsellOverlay.BootSuggestMode.NONE;

		if (showUpsell)
		{
			// shouldShow also fills the three ref values the overlay needs.
			showUpsell = PostMatchUpsellOverlay.shouldShow(ref currentBootsData, ref bootsDataToSuggest, ref bootSuggestMode);
		}
		
		if (showUpsell)
		{
			// Show the upsell overlay, which then shows the post-match overlay upon close
			postMatchUpsellOverlay = EntityManager.instance.instantiatePostMatchUpsellOverlay();
			postMatchUpsellOverlay.init(currentBootsData, bootsDataToSuggest, bootSuggestMode);
			postMatchUpsellOverlay.onContinueClicked += showPostMatchOverlay;
		}
		else
		{
			// Show the post match overlay as usual
			showPostMatchOverlay();
		}
	}

	/// <summary>
	/// Final overlay: replay reloads the scene, continue goes on to onEnd.
	/// </summary>
	private void showPostMatchOverlay()
	{
		// Destroy the post-match upsell overlay
		if (postMatchUpsellOverlay != null)
		{
			UnityEngine.Object.Destroy(postMatchUpsellOverlay.gameObject);
		}
		
		AudioManager.instance.stopCrowd();
		WorldDomPostMatchOverlay postMatchOverlay = EntityManager.instance.instantiateWorldDomPostMatchOverlay();
		postMatchOverlay.init(match, stars);
		postMatchOverlay.onReplayButtonClick += restartMatch;
		postMatchOverlay.onContinueButtonClick += onEnd;
	}
	
	/// <summary>
	/// Only removes the resume handler and destroys the overlay; it dispatches no unpause itself.
	/// </summary>
	private void resumeMatch()
	{
		worldDomPauseOverlay.onResume -= resumeMatch;
		UnityEngine.Object.Destroy(worldDomPauseOverlay.gameObject);
	}
	
	/// <summary>
	/// A full scene reload, so only the static loss-streak fields carry over to the next match.
	/// </summary>
	private void restartMatch()
	{
		Application.LoadLevel("Game");
	}
	
	/// <summary>
	/// When an interstitial is due and Show returns true, the menu return waits for its dismissal;
	/// if it is not due or not available, the menu opens at once. Analytics events are logged only
	/// for players who have not purchased.
	/// </summary>
	private void onEnd()
	{
		bool _hasPurchased = SettingsStore.retrieveSetting<bool>(SettingsIds.hasPurchased);
		
		if (StickUtil.shouldShowInterstitial())
		{
			string adUnitId_InterstitialPaidVersion = AdUnitIds._paidInterstitialAdUnitId;
			string adUnitId_InterstitialFreeVersion = AdUnitIds._interstitialAdUnitId;
			
			bool isInterstitialAvailable = AdsInterstitial.Instance.Show(
				_hasPurchased ? adUnitId_InterstitialPaidVersion : adUnitId_InterstitialFreeVersion);
			
			if (isInterstitialAvailable)
			{
				AdsInterstitial.Instance.OnInterstitialDismissed += OnInterstitialDismissed;
				
				if (!_hasPurchased)
				{
					FlurryAnalytics.logEvent("Show Interstitial", false);
				}
			}
			else
			{
				if (!_hasPurchased)
				{
					FlurryAnalytics.logEvent("Interstitial not available", false);
				}
				
				// Go back to the menu if interstitial isn't available
				game.returnToMainMenu();
			}
		}
		else
		{
			// Go back to the menu by default
			game.returnToMainMenu();
		}
	}
	
	/// <summary>
	/// Unsubscribes so a later dismissal cannot send the player to the menu again.
	/// </summary>
	private void OnInterstitialDismissed()
	{
		AdsInterstitial.Instance.OnInterstitialDismissed -= OnInterstitialDismissed;
		
		// Go back to the menu
		game.returnToMainMenu();
	}
	
	/// <summary>
	/// Stars follow the goal difference: 5 or more gives 3, 3 or 4 gives 2, 1 or 2 gives 1; for
	/// example, 6-2 gives a difference of 4 and 2 stars.
	/// </summary>
	private void endGame()
	{
		int goalDifference = match.playerNumGoals - match.opponentNumGoals;
		bool won = goalDifference > 0;
		
		if (goalDifference >= 5)
		{
			stars = 3;
		}
		else if (goalDifference >= 3)
		{
			stars = 2;
		}
		else if (goalDifference >= 1)
		{
			stars = 1;
		}
		
		// The first two achievements need a level not yet dominated, checked before
		// storeWorldDomScore saves this result; one fires on the level whose index equals the
		// number of matches, the other on index 16.
		if (match.matchConfig.worldDomIndex == MatchesStore.retrieveAllMatches().Length && !ProgressStore.hasDominatedLevel(match.matchConfig.matchId) && stars > 0)
		{
			SSAchievementManager.instance.updateAchievement(AchievementIds.worldDominator, 100);
		}
		
		if (match.matchConfig.worldDomIndex == 16 && !ProgressStore.hasDominatedLevel(match.matchConfig.matchId) && stars > 0)
		{
			SSAchievementManager.instance.updateAchievement(AchievementIds.onARoll, 100);
		}
		
		if (won)
		{
			SSAchievementManager.instance.updateAchievement(AchievementIds.buildingBlocks, 100);
		}
		
		updateAchievements();
		
		string eventId = "World Domination - Level " + match.matchConfig.worldDomIndex + " finished";
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("rating", (stars == 3 ? "three stars" : (stars == 2 ? "two stars" : (stars == 1 ? "one star" : "zero stars"))));
		FlurryAnalytics.logEventWithParameters(eventId, parameters, false);
		
		// justDominatedIndex is stored only the first time a level gets at least one star.
		if (stars > 0 && !ProgressStore.hasDominatedLevel(match.matchConfig.matchId))
		{
			SettingsStore.storeSetting(SettingsIds.justDominatedIndex, match.matchConfig.worldDomIndex);
			string eventId2 = "World Domination - Level " + match.matchConfig.worldDomIndex + " dominated";
			parameters = new Dictionary<string, string>();
			parameters.Add("rating", (stars == 3 ? "three stars" : (stars == 2 ? "two stars" : "one star")));
			FlurryAnalytics.logEventWithParameters(eventId2, parameters, false);
		}
		
		storeWorldDomScore(won, stars, goalDifference);
		ProgressStore.checkWorldDomUnlockables();
		SettingsStore.storeSetting(SettingsIds.numberOfGames, SettingsStore.retrieveSetting<int>(SettingsIds.numberOfGames) + 1);
		
		// determine the loss-streak logic for when to show the post-match upsell
		if (won)
		{
			// reset upon winning
			sLossStreak = 0;
		}
		else if (sLastMatchLevel != match.matchConfig.worldDomIndex)
		{
			// starting a new streak so 
			// reset in the case that there is success on the first level in a loss streak
			sLossStreak = 1;
		}
		else
		{
			// increment loss streak
			sLossStreak++;
		}
		// Recorded after the streak update so the next loss can be compared with this level.
		sLastMatchLevel = match.matchConfig.worldDomIndex;
		
		showDominatedOverlay();
	}

	/// <summary>
	/// Every result is sent to the server through the login object, but it replaces the local
	/// record only if none exists, it has more stars, it has a larger goal difference, or the old
	/// record was 0-0; for example, a saved 2-star win by 3 is replaced by a 2-star win by 4.
	/// </summary>
	private void storeWorldDomScore(bool won, int stars, int difference)
	{
		WorldDomScoreData worldDomScore = new WorldDomScoreData();
		worldDomScore.playerId = SettingsStore.retrieveSetting<int>(SettingsIds.playerId);
		worldDomScore.country = SettingsStore.retrieveSetting<string>(SettingsIds.country);
		worldDomScore.id = match.matchConfig.matchId;
		worldDomScore.index = match.matchConfig.worldDomIndex;
		worldDomScore.playerGoals = match.playerNumGoals;
		worldDomScore.opponentGoals = match.opponentNumGoals;
		worldDomScore.won = won;
		worldDomScore.stars = stars;
		SettingsStore.storeSetting(SettingsIds.worldDomLastMatchIndex, match.matchConfig.worldDomIndex);
		GarteNoLogin login = new GarteNoLogin();
		login.sendWorldDom(worldDomScore);
		
		WorldDomScoreData prevScore = ProgressStore.retrieveWorldDomById(match.matchConfig.matchId);
		if (prevScore == null ||
			prevScore.stars < stars ||
			difference > (prevScore.playerGoals - prevScore.opponentGoals) ||
			(prevScore.playerGoals == 0 && prevScore.opponentGoals == 0))
		{
			ProgressStore.storeWorldDom(worldDomScore);
		}
	}
	
	/// <summary>
	/// Counts a player goal on the HUD; the golden-goal achievement is granted once, guarded by a
	/// stored "true"/"false" string setting.
	/// </summary>
	public override void ballInGoal(Ball b)
	{
		worldDomHUD.playAnimation();
		worldDomHUD.score(true, false);
		
		if (b.isGolden && SettingsStore.retrieveSetting<string>(SettingsIds.hasScoredGoldWD).Equals("false"))
		{
			SSAchievementManager.instance.updateAchievement(AchievementIds.goldenGoal, 100);
			SettingsStore.storeSetting(SettingsIds.hasScoredGoldWD, "true");
		}	
	}
	
	/// <summary>
	/// Sets hasToEnd so the match ends once the golden ball is destroyed, and stops the opponent
	/// scorer so the opponent's total stays fixed during the decider.
	/// </summary>
	public void startDraw()
	{
		AudioManager.instance.startHeartbeat();
		this.hasShownGoldenBall = true;
		this.hasToEnd = true;
		ballManager.instantiateGoldenBall();
		opponentScorer.stopScoring();
	}
	
	/// <summary>
	/// These four handlers each look up a localised message and show it at the screen position of
	/// the miss.
	/// </summary>
	public void ballHitGoalPost(Vector2 screenPosition)
	{
		string hitThePostString = StringsStore.retrieve("hitThePost");
		worldDomHUD.showMissedTitle(screenPosition, hitThePostString);
	}
	
	public void ballHitGoalCrossBar(Vector2 screenPosition)
	{
		string hitTheCrossbarString = StringsStore.retrieve("hitTheCrossbar");
		worldDomHUD.showMissedTitle(screenPosition, hitTheCrossbarString);
	}
	
	public void ballCloseToPost(Vector2 screenPosition)
	{
		string soCloseString = StringsStore.retrieve("soClose");
		worldDomHUD.showMissedTitle(screenPosition, soCloseString);
	}
	
	public void ballMissedGoalPost(Vector2 screenPosition)
	{
		string missGoalString = StringsStore.retrieve("missGoal");
		worldDomHUD.showMissedTitle(screenPosition, missGoalString);
	}
}

/// <summary>
/// Opponent score that rises in even steps over the match, reaching the target in the last
/// 1/(target+1) of the total time.
/// </summary>
public class WorldDomOpponentScorer {
	private int targetScore;
	private int currentScore;
	
	private float totalTime;
	
	private bool canScore = true;
	
	public WorldDomOpponentScorer(int targetScore, float totalTime)
	{
		this.targetScore = targetScore;
		this.totalTime = totalTime;
		currentScore = 0;
	}
	
	/// <summary>
	/// Score is floor((target + 1) * time / total), capped at the target, but the stored score
	/// climbs by at most one per call; for example, with target 3 and total 120, time 75 gives
	/// floor(2.5) = 2, so a score of 0 becomes 1 and reaches 2 on the next call.
	/// </summary>
	public int getScore(float currentTime)
	{
		// After stopScoring the last score is returned unchanged.
		if (!canScore)
		{
			return currentScore;
		}
		
		int score = Mathf.FloorToInt(((targetScore+1) * (currentTime)) / totalTime);
		
		if (score > targetScore)
		{
			score = targetScore;
			
		}
		
		if(score > currentScore)
		{
			currentScore++;
		}
		
		return currentScore;
	}
	
	public void stopScoring()
	{
		canScore = false;
	}
}

/// <summary>
/// Swipe-to-shot input moving through states start, track, hit and watch, using inherited
/// screenPoints, ballScreen, currentScreen, ball and bootsData.
/// </summary>
public class ParameterSwipeHit : SwipeHit
{
	private const float TOUCH_POS_ERR = 5;
	/// <summary>
	/// World-space height above the ball centre used to find the top of the ball on screen.
	/// </summary>
	private const float offsety = 0.2f;
	/// <summary>
	/// World-space sideways offset used to measure the ball's on-screen width when judging a hit or
	/// an air swing.
	/// </summary>
	private const float offsetx = 0.15f;
	/// <summary>
	/// Seconds of post-shot curve control left, set from curveTime in hitBall and counted down in
	/// updateBall.
	/// </summary>
	private float curveTimer;
	private Vector2 lastPoint;
	private Vector2 lastHitDirection;
	/// <summary>
	/// deltax is the curve being applied, eased toward targetx, the curve the player is steering
	/// for.
	/// </summary>
	private float deltax;
	private float targetx;
	private float deltay;
	private float targety;

	public ParameterSwipeHit(BootsData bootsData)
	{
		this.bootsData = bootsData;
	}
	
	/// <summary>
	/// Tracking starts only for a single new touch below the top of the ball on screen; any other
	/// touch leaves the state at start.
	/// </summary>
	protected override void startState(TouchTrackerTouch[] touches)
	{
		if (touches.Length == 1 && touches[0].phase == TouchPhase.Began && ball != null)
		{
			Vector3 ballPosition = ball.rigidbody.position;
			Vector3 topBallPosition = ballPosition + new Vector3(0, offsety, 0);
			Vector3 ball2D = Camera.main.WorldToScreenPoint(ballPosition);
			Vector3 top2D = Camera.main.WorldToScreenPoint(topBallPosition);
			
			screenPoints.Clear();
			ballScreen = new Vector2(ball2D.x, ball2D.y);
			currentScreen = touches[0].position;
			
			if (currentScreen.y < top2D.y)
			{
				lastDistanceToBall = 9999999;
				state = HitState.track;
			}
			else
			{
				state = HitState.start;
			}
		}
	}

	/// <summary>
	/// Records each moved touch point and fires once the finger reaches the ball's screen height
	/// with at least two points. BallInGoal is removed before being added so the handler is never
	/// subscribed twice.
	/// </summary>
	protected override void trackShot(TouchTrackerTouch[] touches)
	{
		
		if (touches.Length == 1 && ball != null)
		{
			if (touches[0].position != currentScreen)
			{
				currentScreen = touches[0].position;
				screenPoints.Add(new SwipePoint(currentScreen, touches[0].deltaTime));
				Vector3 ball2D = Camera.main.WorldToScreenPoint(ball.transform.position);
				ballScreen = new Vector2(ball2D.x, ball2D.y);
				if(currentScreen.y >= ballScreen.y && screenPoints.Count > 1)
				{
					state = HitState.hit;
					MessageBus.instance.BallInGoal -= ballInGoal;
					MessageBus.instance.BallInGoal += ballInGoal;
				}
			}
		}

		else
		{
			if (touches.Length==1)
				Debug.Log("<color=orange> Potential crash bug avoided Mk 1 </color>");
			// When the touch count is not one or the ball is gone, a swipe with at least two
			// points still fires; a shorter one resets to start.
			if(screenPoints.Count > 1)// Safety, don't let crash happen
			{
				state = HitState.hit;
				MessageBus.instance.BallInGoal -= ballInGoal;
				MessageBus.instance.BallInGoal += ballInGoal;
			}
			else
			{
				state = HitState.start;
			}
			
		}
	}
	
	/// <summary>
	/// Uses only the last two swipe points: the point on that segment closest to the ball centre,
	/// the segment's length and its time step.
	/// </summary>
	protected override void hitBall(TouchTrackerTouch[] touches)
	{
		if (ball == null)
		{
			return;
		}
		float xCurveMagnitude = 1f;
		float xCurve = 0;
		float power = 1f;
		int count = screenPoints.Count;
		if (count < 2)
		{
			return;
		}
		Vector3 ball2D = Camera.main.WorldToScreenPoint (ball.transform.position);
		ballScreen = new Vector2 (ball2D.x, ball2D.y);
		
		Vector2 hitPoint = closestPointBetween (screenPoints [count - 2].point, screenPoints [count - 1].point, ballScreen);
		float deltaTime = screenPoints [count - 1].deltaTime;
		Vector2 deltaVector = screenPoints[count - 1].point - screenPoints[count - 2].point;
		
		
		float xOffset = Mathf.Abs(hitPoint.x - ballScreen.x);
		float xOffsetRelative = xOffset / (Screen.width);
		
		float swipeVector = deltaVector.magnitude / Screen.height;
		
		// Speed is measured in screen heights per second of the last segment, then scaled down on
		// phones, multiplied by the tuning factor and clamped to the configured range.
		float swipeSpeed = swipeVector / deltaTime;
		
		Vector3 worldRight = ball.transform.position + Camera.main.transform.right.normalized * offsetx;
		Vector2 ball2DRight = Camera.main.WorldToScreenPoint(worldRight);
		
		// Tolerance is the ball's screen width at offsetx, doubled for both sides, as a fraction
		// of screen width, times 2.5; for example, a 20-pixel offset on a 1000-pixel screen gives
		// 0.1, so a hit more than 100 pixels to the side is an air swing.
		float distHor = Mathf.Abs(ballScreen.x - ball2DRight.x)*2*1.0f / (Screen.width) * 2.5f;
		
		if (xOffsetRelative > distHor)
		{
			state = HitState.start;
			AudioManager.instance.play(AudioIds.BallAirSwing);
			AudioManager.instance.play(AudioIds.CrowdBoo);
			return;
		}
		
		if(Dimensions.isTablet != true)
		{
			swipeSpeed*= 0.75f;
		}
		
		swipeSpeed *= ConfigurationParameters.swipeSpeedFactor;
		
		swipeSpeed = Mathf.Clamp (swipeSpeed, ConfigurationParameters.swipeMinSpeed, ConfigurationParameters.swipeMaxSpeed);
		power = swipeSpeed;
		
		
		float curve = calculateCurve()*10;
		
		xCurve += curve;
		xCurveMagnitude *= 1 + curve;
		
		// Both ends of the last segment are projected onto the ground plane y = 0 to get the swipe
		// direction in world space, which is flipped to point forward and flattened.
		Ray ray1 = Camera.main.ScreenPointToRay (hitPoint - deltaVector);
		Ray ray2 = Camera.main.ScreenPointToRay (hitPoint);
		Plane prj = new Plane (Vector3.up, Vector3.zero);
		
		float dist1 = 0;
		prj.Raycast (ray1, out dist1);
		float dist2 = 0;
		prj.Raycast (ray2, out dist2);
		
		Vector3 hitPoint1 = ray1.GetPoint (dist1);
		Vector3 hitPoint2 = ray2.GetPoint (dist2);

		Vector3 hitDirection = (hitPoint2 - hitPoint1);
		if (hitDirection.z < 0) {
			hitDirection = new Vector3 (hitDirection.x, hitDirection.y, -hitDirection.z);
		}
		hitDirection.y = 0;
		hitDirection.Normalize ();

		StickUtil.debugDrawPlane (ball.rigidbody.position, Vector3.up);

		Debug.DrawRay (ray1.origin, ray1.direction * 50, Color.red, 1.25f);
		Debug.DrawRay (ray2.origin, ray2.direction * 50, Color.red, 1.25f);

		Debug.DrawRay (hitPoint1, hitDirection * 50, Color.green, 1.25f);

		float rotation = bootsData.loft;

		Vector3 _rotationTargetX = Vector3.Cross(hitDirection, Vector3.up);

		Vector3 _rotationTargetZ = Vector3.Cross(_rotationTargetX, hitDirection);
    
		// Math.Tan takes radians, so the direction is raised by the boot's loft angle before being
		// normalised.
		hitDirection.y = (float)System.Math.Tan(rotation);
		hitDirection.Normalize();
    
		// The spin axis starts horizontal and perpendicular to the shot and is tilted toward the
		// upward perpendicular in proportion to the swipe curve, then scaled by the curve
		// magnitude.
		_rotationTargetX = Vector3.RotateTowards(_rotationTargetX, _rotationTargetZ, ConfigurationParameters.fullTorqueRotationAngle * Mathf.Deg2Rad * xCurve, 1);
		_rotationTargetX *= xCurveMagnitude;
		power = power*bootsData.power;
		ball.addForceAndTorque(hitDirection, _rotationTargetX, power);
		ball.shoot();
		
		state = HitState.watch;
		BallHitInfo ballHitInfo = new BallHitInfo();
		ballHitInfo.hitPosition = ball.transform.position;
		ballHitInfo.hitDirection = hitDirection;
		ballHitInfo.swipeSpeed = swipeSpeed;
		ballHitInfo.hitPower = power;
		ballHitInfo.ballOffset = xOffsetRelative;
		ballHitInfo.ball = ball;
		MessageBus.instance.dispatchBallHit(ballHitInfo);
		
		
		// Opens the steering window that updateBall uses after the shot.
		curveTimer = ConfigurationParameters.curveTime;
		lastPoint = hitPoint;
		lastHitDirection = deltaVector;
		deltax = 0;
	}
	
	/// <summary>
	/// Maps a screen pixel to coordinates centred on the screen in the range -1 to 1, then scales
	/// them by half the display size; for example, x equal to Screen.width gives half of
	/// displayWidth.
	/// </summary>
	private Vector2 calculatePoint(Vector2 point)
	{
		float xp = ((point.x - Screen.width*0.5f)/(Screen.width*0.5f));
		float yp = ((point.y - Screen.height*0.5f)/(Screen.height*0.5f));
		float widthPerScreenConversion = Dimensions.displayWidth*0.5f;
		float heightPerScreenConversion = Dimensions.displayHeight*0.5f;
		float xpf = xp*widthPerScreenConversion;
		float ypf = yp*heightPerScreenConversion;
		
		return new Vector2(xpf, ypf);
	}

	/// <summary>
	/// Resets for a new shot once every finger is lifted.
	/// </summary>
	protected override void missBall(TouchTrackerTouch[] touches)
	{
		if (touches.Length == 0)
		{
			state = HitState.start;
		}
	}
	
	/// <summary>
	/// One-shot goal handler that readies the next swipe.
	/// </summary>
	private void ballInGoal(Ball b)
	{
		MessageBus.instance.BallInGoal -= ballInGoal;
		state = HitState.start;
	}

	/// <summary>
	/// While more than 0.5 seconds of curve time remain, the angle between the shot swipe and the
	/// line to the latest touch, clamped to 115 degrees, times the boot's curve sets the target;
	/// only the last touch in the array counts.
	/// </summary>
	protected override void updateBall(TouchTrackerTouch[] touches)
	{
		if (ball != null)
		{
			
			if(curveTimer > 0.5f)
			{
				Vector2 currentPoint = lastPoint;
				for(int i = 0; i < touches.Length; ++i)
				{
					currentPoint = touches[i].position;
					Vector2 currentHitDirection = currentPoint - lastPoint;
					float angle = StickMath.signedAngle(lastHitDirection, currentHitDirection);
					if(Mathf.Abs(angle) > 115)
					{
						angle = Mathf.Sign(angle) * 115;
					}
					targetx = angle * bootsData.curve;
				}
			}
			
			// deltax eases toward the target at the boot's curve speed, ignores gaps of 0.05 or
			// less and is clamped to ±50, then pushes the ball sideways to its velocity with a
			// smaller downward part; every step is scaled by Time.fixedDeltaTime.
			if(curveTimer > 0)
			{
				float maxswitch = 50;
				float deltaDeltaXToTarget = targetx - deltax;
				if(Mathf.Abs(targetx - deltax) > 0.05F)
				{
					deltax += deltaDeltaXToTarget * bootsData.curveSpeed * Time.fixedDeltaTime;
				}
				if(Mathf.Abs(deltax) > maxswitch)
				{
				  float signsSwitch = Mathf.Sign(deltax);
				  deltax = maxswitch * signsSwitch;
				}
				Vector3 curveDirection = Vector3.Cross(Vector3.up, ball.rigidbody.velocity).normalized;
				ball.updateCurve(curveDirection * (deltax) * Time.fixedDeltaTime);
				ball.updateCurve(Vector3.down * (deltax) * 0.1f * Time.fixedDeltaTime);
				curveTimer -= Time.fixedDeltaTime;
			}
		}
	}
}
