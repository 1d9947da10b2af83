/*
 * Runs a Time Attack match on top of GameController. init places the ball manager, camera and
 * goalkeeper from a randomly drawn formation, subscribes to ball events on MessageBus and keeps
 * the game paused until the opening camera move, and on the first match ever the how-to-play
 * overlay, has finished. updateGame counts play time and, after each
 * GameConfig.allStarCountDownInterval, arms a countdown. The countdown fires on a later missed or
 * destroyed ball, pauses play and moves to a formation from the next row of the formation tables.
 * When time runs out, the end-game overlay offers bought extra time, an upsell screen, or a
 * double-or-nothing golden ball; its continue paths lead through showBootSuggestOverlay to
 * showPostMatchOverlay, whose endGame call applies the doubling and saves scores, streaks and
 * achievements. Before pausing for an overlay, the code detaches gamePaused from the bus and
 * reattaches it on resume, so those pauses do not open the pause overlay.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class TimeAttackGameController : GameController
{
	
	public TimeAttackGameController ()
	{
	}
	
	private AllStarHUD timeAttackHUD;
	private AllStarEndGameOverlay allStarEndGameOverlay = null;
	private AllStarPauseOverlay allStarPauseOverlay = null;
	private AllStarCountDownOverlay allStarCountDownOverlay = null;
	private AllStarDoubleOrNothingOverlay allStarDoubleOrNothingOverlay = null;
	private TimeAttackNewBestOverlay timeAttackNewBestOverlay = null;
	private TimeAttackUpsellOverlay timeAttackUpsellOverlay = null;
	private AllStarPostMatchOverlay allStarPostMatchOverlay;
	private PostMatchBootSuggestOverlay bootSuggestOverlay;
	
	/// <summary>
	/// Seconds of play since the start or the last countdown; reset in showCountDown and when extra
	/// time is bought.
	/// </summary>
	private float gameTime = 0;
	
	private string lastFormationId;
	
	/// <summary>
	/// Set by goldenBallInGoal; endGame reads it to double the score instead of zeroing it.
	/// </summary>
	private bool hasToDouble = false;
	/// <summary>
	/// Guards endGame so that the double-or-nothing result is applied to playerScore at most once.
	/// </summary>
	private bool hasBeenDoubled = false;
	/// <summary>
	/// Set by endGame when the score beats the stored best; passed to the post-match overlay.
	/// </summary>
	private bool isBest = false;

	/// <summary>
	/// Lets showCountDown request an interstitial at most once per controller instance.
	/// </summary>
	private bool adNeedsLoading = true;
	
	/// <summary>
	/// Camera id of the current formation; the formation pickers keep redrawing until they get a
	/// different one.
	/// </summary>
	private string cameraId;
	
	/// <summary>
	/// Row index into the formation and camera tables; starts at 0 and countDownEnded raises it to
	/// at most 2.
	/// </summary>
	private int half;
	
	public override void init (Match match, BallManager ballManager, Game game, GoalKeeper goalKeeper, SoccerPlayer player)
	{
		base.init (match, ballManager, game, goalKeeper, player);
		
		// Configure the Game for All Stars
		match.time = GameConfig.allStarTime;
		gameTime = 0;
		hasToShowCountDown = false;
		
		
		// Time Attack HUD
		AllStarCountDownOverlay fontLoadOverlay = EntityManager.instance.instantiateAllStarCountDownOverlay();
		fontLoadOverlay.initFontThenDestroy ();
		
		timeAttackHUD = EntityManager.instance.instantiateAllStarHUD();
		timeAttackHUD.init (match);
		
		// Choose which cameras will be active
		half = 0;
		// Random.Range with ints excludes its upper bound, so rand picks a column from 0 to
		// GetLength(1)-1 of row half; both tables are indexed the same way, so the formation id
		// and camera id stay paired.
		int rand = UnityEngine.Random.Range(0, FormationManager.TimeAttackFormationIds.GetLength(1));
		string formationId = FormationManager.TimeAttackFormationIds[half, rand];
		cameraId = FormationManager.TimeAttackCameraIds[half, rand];
		
		// Set the position of the cameras, players and goalkeeper
		CameraPosition formation = game.createFormation (formationId, cameraId);
		ballManager.transform.position = formation.cameraPosition;
		// Only the yaw of the camera rotation is kept, so the ball manager faces the same way as
		// the camera but stays level.
		ballManager.transform.rotation = Quaternion.Euler(0, formation.cameraRotation.eulerAngles.y, 0);

		
		game.gameCamera.startCamera(formation.cameraPosition, formation.cameraRotation);
		// The match starts in this handler once the camera move ends; until then the dispatch
		// below keeps the game paused.
		game.gameCamera.onComplete += initGameOnGameCameraComplete;
		
		goalKeeper.transform.position = formation.goalkeeperPosition;
		goalKeeper.transform.rotation = Quaternion.Euler(0, formation.cameraRotation.eulerAngles.y, 0);
		goalKeeper.setGKPosition (formation.cameraPosition, formation.goalkeeperPosition);
		
		
		// Message Bus subscriptions
		MessageBus.instance.BallDestroyed += ballDestroyed;
		MessageBus.instance.BallInGoal += ballInGoal;
		MessageBus.instance.BallHit += ballHit;
		MessageBus.instance.BallMissed += ballMissed;
		
		// Play the crowd sound
		AudioManager.instance.startCrowd();
		
		MessageBus.instance.dispatchGamePaused(true);
		
		MessageBus.instance.BallHitGoalPost += ballHitGoalPost;
		MessageBus.instance.BallHitGoalCrossBar += ballHitGoalCrossBar;
		MessageBus.instance.BallCloseToPost += ballCloseToPost;
		MessageBus.instance.BallMissedGoalPost += ballMissedGoalPost;

	}
	
	private void initGameOnGameCameraComplete() {
		// Detaching first keeps later camera moves, from countdowns or double or nothing, from
		// running startGame again.
		game.gameCamera.onComplete -= initGameOnGameCameraComplete;
		
		if(SettingsStore.retrieveSetting<bool>(SettingsIds.hasShownHowTo)) {
			startGame();
		}
		else {
			// The flag is stored before the overlay opens, so the how-to-play is forced only on
			// the first match ever; startGame runs when its continue button is clicked.
			SettingsStore.storeSetting(SettingsIds.hasShownHowTo, true);
			showHowToPlay(startGame);
		}
	}
	
	private void showHowToPlay(Action callback) {
		// Show How To Play
		howToPlayOverlay = EntityManager.instance.instantiateHowToPlayOverlay();
		howToPlayOverlay.init ();
		howToPlayOverlay.onContinueButtonClick += callback;		
		
		// gamePaused is detached before pausing so this pause does not also open the pause
		// overlay; the continue callback reattaches it.
		MessageBus.instance.GamePaused -= gamePaused;
		MessageBus.instance.dispatchGamePaused(true);
	}
	
	/// <summary>
	/// Used when the how-to-play is shown in the middle of a match; unlike startGame, it does not
	/// initialise the ball manager again.
	/// </summary>
	private void resumeGameOnHowToPlayComplete() {
		if(howToPlayOverlay != null) {
			howToPlayOverlay.onContinueButtonClick = null;
			UnityEngine.Object.Destroy(howToPlayOverlay.gameObject);
		}
		
		
		MessageBus.instance.dispatchGamePaused(false);				
		MessageBus.instance.GamePaused += gamePaused;
	}
	
	private void startGame() {
		if(howToPlayOverlay != null) {
			howToPlayOverlay.onContinueButtonClick = null;
			UnityEngine.Object.Destroy(howToPlayOverlay.gameObject);	
		}

		MessageBus.instance.dispatchGamePaused(false);				
		MessageBus.instance.GamePaused += gamePaused;
		// Balls are set up only here, after the opening camera move and any how-to-play, using the
		// boots data of the match config.
		ballManager.init (match.matchConfig.bootsData);
	}
	
	/// <summary>
	/// Runs after the camera move started by countDownEnded: shows the HUD again, resumes the game
	/// and restores the pause handler.
	/// </summary>
	private void resumeGameOnGameCameraComplete() {
		game.gameCamera.onComplete -= resumeGameOnGameCameraComplete;
		timeAttackHUD.setActive(true);
		game.resumeGame (0);
		
		MessageBus.instance.dispatchGamePaused (false);					
		MessageBus.instance.GamePaused += gamePaused;
	}
	
	public override void updateGame (float time)
	{
		// time is added on each call; once the total passes allStarCountDownInterval the countdown
		// is armed, and it stays armed until ballDestroyed or ballMissed consumes it.
		gameTime += time;
		if(gameTime > GameConfig.allStarCountDownInterval && !hasToShowCountDown) {
			hasToShowCountDown = true;
		}
	}
	
	public override void gamePaused (bool isPause)
	{
		if (isPause) {
			// Each pause creates a new overlay; resumeMatch later destroys it and detaches
			// onResume.
			allStarPauseOverlay = EntityManager.instance.instantiateAllStarPauseOverlay ();
			allStarPauseOverlay.init (game, match);
			allStarPauseOverlay.onRestart += restartMatch;
			allStarPauseOverlay.onResume += resumeMatch;
		}
	}
	
	private void ballDestroyed (Ball b)
	{
		// wentInGoal records whether the double-or-nothing shot scored.
		if (b.isGolden) {
			string eventName = "Time Attack - Double or Nothing successful";
			
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("DorNsuccess", b.wentInGoal ? "yes" : "no");
			
			FlurryAnalytics.logEventWithParameters(eventName, parameters, false);
		}
		
		// The checks run in priority order and at most one fires per destroyed ball: ending the
		// match, then the armed countdown (both wait until no balls remain), then a pending
		// how-to-play.
		if (hasToEnd && !ballManager.hasMoreBalls) {
			// Play whistle
			AudioManager.instance.play (AudioIds.RefereeWhistle);
			
			hasToEnd = false;
			showEndTime ();
		} else if (hasToShowCountDown && !ballManager.hasMoreBalls) {
			hasToShowCountDown = false;
			showCountDown ();
		} else if (hasToShowHowToPlay) {
			hasToShowHowToPlay = false;
			showHowToPlay(resumeGameOnHowToPlayComplete);
		}
	}
	
	/// <summary>
	/// If balls are still in play, the end is deferred: hasToEnd makes ballDestroyed call
	/// showEndTime once the last ball is gone. After a golden ball round, the whistle is skipped
	/// here.
	/// </summary>
	public override void endTime(){
		base.endTime ();
		if (!ballManager.hasMoreBalls) {
			if(!hasShownGoldenBall) {
				// Play whistle
				AudioManager.instance.play (AudioIds.RefereeWhistle);	
			}
			showEndTime ();
		} else {
			hasToEnd = true;
		}
	}
	
	private void showEndTime ()
	{
		timeAttackHUD.setActive (false);
		
		// After the double-or-nothing round, the match goes straight to the boot suggestion;
		// otherwise the end-game overlay offers buying time, playing on, or continuing.
		if(hasShownGoldenBall) {
			AudioManager.instance.stopHeartbeat();
			showBootSuggestOverlay();	
		}
		else {
			// Show end game overlay
			allStarEndGameOverlay = EntityManager.instance.instantiateAllStarEndGameOverlay ();
			allStarEndGameOverlay.init (match);
			
			allStarEndGameOverlay.onBuyButtonClick += showUpsellOverlay;
			allStarEndGameOverlay.onPlayButtonClick += endGamePlayButtonClicked;
			allStarEndGameOverlay.onContinueButtonClick += endGameContinueButtonClicked;
		}
		
		
		MessageBus.instance.GamePaused -= gamePaused;
		MessageBus.instance.dispatchGamePaused(true);
	}
	
	private void showUpsellOverlay() {
		// The end-game overlay is hidden rather than destroyed, so hideUpsellOverlay can show it
		// again and call resume on it.
		allStarEndGameOverlay.gameObject.SetActive(false);
		
		timeAttackUpsellOverlay = EntityManager.instance.instantiateTimeAttackUpsellOverlay();
		timeAttackUpsellOverlay.init();
		timeAttackUpsellOverlay.onBackButtonClick += hideUpsellOverlay;
	}
	
	private void hideUpsellOverlay() {
		timeAttackUpsellOverlay.onBackButtonClick -= hideUpsellOverlay;
		UnityEngine.Object.Destroy (timeAttackUpsellOverlay.gameObject);
		
		allStarEndGameOverlay.gameObject.SetActive(true);
		allStarEndGameOverlay.resume();
	}

	private void endGamePlayButtonClicked ()
	{
		if (allStarEndGameOverlay != null) {
			UnityEngine.Object.Destroy (allStarEndGameOverlay.gameObject);
		}
		
		// Play grants a fresh allStarBoughtTime and clears the pending end and countdown flags, so
		// the next ball neither ends the match nor triggers an old countdown.
		hasToEnd = false;
		hasToShowCountDown = false;
		gameTime = 0;
		match.time = GameConfig.allStarBoughtTime;
		
		// Resume Game
		MessageBus.instance.dispatchGamePaused (false);					
		MessageBus.instance.GamePaused += gamePaused;
		timeAttackHUD.setActive (true);
	}
	
	private void endGameContinueButtonClicked ()
	{
		if (allStarEndGameOverlay != null) {
			UnityEngine.Object.Destroy (allStarEndGameOverlay.gameObject);
		}
			
		// Double or nothing is offered only once; after the golden ball, the flow goes on to the
		// boot suggestion.
		if(hasShownGoldenBall) {
			showBootSuggestOverlay();	
		}
		else {
			allStarDoubleOrNothingOverlay = EntityManager.instance.instantiateAllStarDoubleOrNothingOverlay ();
			allStarDoubleOrNothingOverlay.init ();
			allStarDoubleOrNothingOverlay.onYesButtonClick += onDoubleOrNothingYesButtonClicked;
			allStarDoubleOrNothingOverlay.onNoButtonClick += onDoubleOrNothingNoButtonClicked;
		}
	}
	
	private void onDoubleOrNothingNoButtonClicked() {
		// destroy double or nothing overlay
		if (allStarDoubleOrNothingOverlay != null) {
			UnityEngine.Object.Destroy (allStarDoubleOrNothingOverlay.gameObject);
		}
		
		string eventName = "Time Attack - Double or Nothing";
		Dictionary<string,string> parameters = new Dictionary<string, string>();
		parameters.Add("DorN", "no");

		FlurryAnalytics.logEventWithParameters(eventName, parameters, false);

		// Declining leaves hasShownGoldenBall false, so endGame keeps the score unchanged.
		showBootSuggestOverlay();
	}
	
	private void onDoubleOrNothingYesButtonClicked() {
		if (allStarDoubleOrNothingOverlay != null) {
			UnityEngine.Object.Destroy (allStarDoubleOrNothingOverlay.gameObject);
		}
		
		string eventName = "Time Attack - Double or Nothing";
		Dictionary<string,string> parameters = new Dictionary<string, string>();
		parameters.Add("DorN", "yes");

		FlurryAnalytics.logEventWithParameters(eventName, parameters, false);

		// The handler is attached before the move starts so that it sees the camera finish; the
		// golden ball shot uses a formation from row 1.
		game.gameCamera.onComplete += startDrawOnCameraComplete;
		changeCameraPosition(1);
	}
	
	private void showNewBestOverlay() {
		timeAttackNewBestOverlay = EntityManager.instance.instantiateTimeAttackNewBestOverlay();
		timeAttackNewBestOverlay.init();
		// showBootSuggestOverlay destroys this overlay when it is reached through this callback.
		timeAttackNewBestOverlay.onComplete += showBootSuggestOverlay;
	}
	
	private void showBootSuggestOverlay() {
		if(timeAttackNewBestOverlay != null) {
			UnityEngine.Object.Destroy(timeAttackNewBestOverlay.gameObject);
		}
		
		
		AudioManager.instance.stopCrowd ();
		// numberOfGames is read before endGame adds this match, so it counts earlier matches only.
		// A boot is suggested only when that count is a multiple of 3: even multiples (0, 6, 12)
		// suggest an unowned boot with unlockables, and odd ones (3, 9) suggest an owned boot to
		// use now.
		int numberOfGames = SettingsStore.retrieveSetting<int>(SettingsIds.numberOfGames);
		if( numberOfGames%3 == 0) {
			//New boot/new achievement
			if(numberOfGames%2 == 0) {
				BootsData[] allBoots = BootsStore.retrieveBoots();
				BootsData suggestedBoot = null;
				// Takes the first boot in store order that is not owned and has at least one
				// unlockable; if none qualifies, the post-match overlay opens directly.
				foreach(BootsData boot in allBoots) {
					//If the user doesn't own it and it has unlockables, we can suggest it
					if(!boot.owned && boot.unlockableIds.Length > 0) {
						suggestedBoot = boot;
						break;
					}
				}
				
				if(suggestedBoot == null) {
					showPostMatchOverlay();		
				}
				else {
					bootSuggestOverlay = EntityManager.instance.instantiateBootSuggestOverlay();
					bootSuggestOverlay.init(suggestedBoot, PostMatchBootSuggestOverlay.BootSuggestMode.SHOW_BOOT_ACHIEVEMENTS);
					bootSuggestOverlay.onContinueClicked += showPostMatchOverlay;
				}
			}
			//Use new achievement now
			else if(numberOfGames%2 == 1) {
				
				//This sucks... but works
				//Gets the last most achieved boot
				BootsData[] allBoots = BootsStore.retrieveBoots();
				BootsData suggestedBoot = null;
				// Scans from the end of the store list: reaching the equipped boot stops with no
				// suggestion, and otherwise the first owned boot found is suggested. With boots A,
				// B, C and C equipped, nothing is suggested; with A equipped, B owned and C
				// unowned, B is suggested.
				for(int i=allBoots.Length-1; i>=0; --i) {
					//if equipped boot is the last achieved, we break immediatly
					if(SettingsStore.retrieveSetting<string>(SettingsIds.bootId).Equals(allBoots[i].id)) {
						break;
					}
					
					if(allBoots[i].owned) {
						suggestedBoot = allBoots[i];
						break;
					}
				}
				
				
				if(suggestedBoot == null) {
					showPostMatchOverlay();
				}
				else {
					bootSuggestOverlay = EntityManager.instance.instantiateBootSuggestOverlay();
					bootSuggestOverlay.init(suggestedBoot, PostMatchBootSuggestOverlay.BootSuggestMode.USE_BOOT_NOW);
					bootSuggestOverlay.onContinueClicked += showPostMatchOverlay;
				}
			}
		}
		else {
			showPostMatchOverlay();		
		}
	}
	
	private void showPostMatchOverlay() {
		if(bootSuggestOverlay != null) {
			bootSuggestOverlay.onContinueClicked -= showPostMatchOverlay;
			UnityEngine.Object.Destroy(bootSuggestOverlay.gameObject);
		}
		
		// endGame runs before the overlay is built, so the doubled or zeroed score and isBest are
		// already set when the overlay reads them.
		endGame ();
		
		string eventName = "Time Attack - Finished";
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("score", match.playerNumGoals.ToString());

		FlurryAnalytics.logEventWithParameters(eventName, parameters, false);
		
		allStarPostMatchOverlay = EntityManager.instance.instantiateAllStarPostMatchOverlay ();
		allStarPostMatchOverlay.init (match, isBest);
		allStarPostMatchOverlay.onReplayButtonClick += restartMatch;
		allStarPostMatchOverlay.onContinueButtonClick += postMatchContinueButtonClicked;		
	}
	
	private void resumeMatch() {
		allStarPauseOverlay.onResume -= resumeMatch;
		UnityEngine.Object.Destroy (allStarPauseOverlay.gameObject);
	}
	
	private void restartMatch() {
		if (allStarPostMatchOverlay != null) {
			UnityEngine.Object.Destroy (allStarPostMatchOverlay.gameObject);
		}
		
		// Restarting reloads the Game scene instead of resetting this controller's fields.
		Application.LoadLevel ("Game");
	}
	
	private void postMatchContinueButtonClicked() {
		bool hasPurchased = SettingsStore.retrieveSetting<bool>(SettingsIds.hasPurchased);
		
		// An interstitial is tried only when StickUtil allows it; purchasers get a separate ad
		// unit and no analytics. If Show returns false the menu opens at once, otherwise the menu
		// waits for OnInterstitialDismissed.
		if (StickUtil.shouldShowInterstitial()){
			if (GarteNo.Ads.AdsInterstitial.Instance.Show (hasPurchased ? AdUnitIds._paidInterstitialAdUnitId : AdUnitIds._interstitialAdUnitId)) {
				GarteNo.Ads.AdsInterstitial.Instance.OnInterstitialDismissed += OnInterstitialDismissed;
				
				if(!hasPurchased) {
					FlurryAnalytics.logEvent("Show Interstitial", false);
				}
			}
			else {
				if(!hasPurchased) {
					FlurryAnalytics.logEvent("Interstitial not available", false);
				}
				game.returnToMainMenu();
			}
		}
		else {
			game.returnToMainMenu();
		}
	}
	
	private void OnInterstitialDismissed()
	{
		// Detaching keeps a later dismissal on the shared ad instance from sending this controller
		// to the menu again.
		GarteNo.Ads.AdsInterstitial.Instance.OnInterstitialDismissed -= OnInterstitialDismissed;
		
		game.returnToMainMenu ();
	}
	
	public override void ballInGoal (Ball b)
	{
		timeAttackHUD.playAnimation ();
		// Inside the last second, a goal that lifts the score from at or below the stored best to
		// above it reports playtoWhistle. For example, best 1000, score 950 and a goalScore of 100
		// give 950 <= 1000 and 1050 > 1000.
		if (match.time < 1) {
			int playerLastScore = ProgressStore.retrieveTimeAttackScore("best").score;
			if(match.playerScore <= playerLastScore && match.playerScore + GameConfig.goalScore > playerLastScore) {
				SSAchievementManager.instance.updateAchievement(AchievementIds.playtoWhistle, 100.0f);
			}
		}
		
		// Every goal adds both points and extra seconds, so scoring extends the match.
		match.playerScore += GameConfig.goalScore;
		match.time += GameConfig.goalTime;
	}
	
	private void showCountDown ()
	{
		// Resetting gameTime means the next countdown interval is measured from this point.
		gameTime = 0;
		hasToShowHowToPlay = false;
		AudioManager.instance.play (AudioIds.RefereeWhistle);
		AudioManager.instance.startHeartbeat ();
		timeAttackHUD.setActive (false);
		
		allStarCountDownOverlay = EntityManager.instance.instantiateAllStarCountDownOverlay ();
		allStarCountDownOverlay.init (3);
		allStarCountDownOverlay.onCountDownEnd += countDownEnded;
		
		
		
		MessageBus.instance.GamePaused -= gamePaused;
		MessageBus.instance.dispatchGamePaused(true);
		
		// An interstitial is requested at the first countdown only, ahead of
		// postMatchContinueButtonClicked trying to show it.
		if(adNeedsLoading) {
			adNeedsLoading = false;
			if(StickUtil.willShowInterstitial()) {
				bool hasPurchased = SettingsStore.retrieveSetting<bool>(SettingsIds.hasPurchased);
				GarteNo.Ads.AdsInterstitial.Instance.Request(hasPurchased ? AdUnitIds._paidInterstitialAdUnitId : AdUnitIds._interstitialAdUnitId);
			}
		}
	}
	
	private void countDownEnded ()
	{
		if (allStarCountDownOverlay != null) {
			UnityEngine.Object.Destroy (allStarCountDownOverlay.gameObject);
			allStarCountDownOverlay = null;
		}
		
		AudioManager.instance.stopHeartbeat ();
		
		// half advances with each countdown and stays at 2 after the second one, so later rounds
		// keep drawing from the last row.
		if (half < 2)
			half ++;
		
		
		string previousCameraId = cameraId;
		string formationId = String.Empty;
		// The loop repeats until it draws a camera id different from the current one, so the row
		// must contain at least one other camera id for the loop to finish.
		while(previousCameraId == cameraId){
			int rand = UnityEngine.Random.Range(0, FormationManager.TimeAttackFormationIds.GetLength(1));
			formationId = FormationManager.TimeAttackFormationIds[half, rand];
			cameraId = FormationManager.TimeAttackCameraIds[half, rand];
		}
			
		CameraPosition formation = game.createFormation (formationId, cameraId);
		
		ballManager.transform.position = formation.cameraPosition;
		ballManager.transform.rotation = Quaternion.Euler(0, formation.cameraRotation.eulerAngles.y, 0);
		
		game.gameCamera.startCamera(formation.cameraPosition, formation.cameraRotation);
		// Play resumes in resumeGameOnGameCameraComplete once the camera arrives.
		game.gameCamera.onComplete += resumeGameOnGameCameraComplete;
		
		goalKeeper.transform.rotation = Quaternion.Euler(0, formation.cameraRotation.eulerAngles.y, 0);
		goalKeeper.setGKPosition (formation.cameraPosition, formation.goalkeeperPosition);
		
	}
	
	private void endGame ()
	{
		// The double-or-nothing outcome is applied once: a scored golden ball doubles the score
		// (1200 becomes 2400), and any other outcome sets it to 0.
		if(hasShownGoldenBall && !hasBeenDoubled) {
			hasBeenDoubled = true;
			if (hasToDouble) {
				match.playerScore = match.playerScore * 2;
			}else{
				match.playerScore = 0;
			}
		}
		
		TimeAttackScoreData backData = new TimeAttackScoreData ();
		
		backData.playerId = SettingsStore.retrieveSetting<int> (SettingsIds.playerId);
		backData.country = SettingsStore.retrieveSetting<string> (SettingsIds.country);
		backData.score = match.playerScore;
		backData.goals = match.playerNumGoals;
		
		GarteNoLogin login = new GarteNoLogin();
		// The same score record is sent through GarteNoLogin and reused below for the local best
		// and last entries.
		login.sendTimeAttack(backData);
		
		//count the number of games exausted
		SettingsStore.storeSetting (SettingsIds.numberOfGames, SettingsStore.retrieveSetting<int> (SettingsIds.numberOfGames) + 1);
		
		
		
		//Update time attacks achievements
		//get today
		int today = (DateTime.Now.Date - new DateTime(1970, 1, 1)).Days;
		//get last day
		int lastDay = SettingsStore.retrieveSetting<int>(SettingsIds.timeAttackSubmitLastDay);
		
		// A second game on the same day leaves both the streak and the stored day unchanged.
		if(today != lastDay) {
			int timeAttacksInARow;
			//if was yesterday
			if(today-lastDay == 1) {
				//get the number of time attacks in a row
				timeAttacksInARow = SettingsStore.retrieveSetting<int>(SettingsIds.timeAttackSubmitInARow) + 1;
				
				//UPDATE THE DAY UNLOCKABLES
				Unlockable nDays01 = BootsStore.retrieveUnlockable(UnlockableIds.TimeAttackScoreDays01);
				if(timeAttacksInARow >= nDays01.floatValue) {
					ProgressStore.storeUnlockable(UnlockableIds.TimeAttackScoreDays01, 1f, false);
				}
				Unlockable nDays02 = BootsStore.retrieveUnlockable(UnlockableIds.TimeAttackScoreDays02);
				if(timeAttacksInARow >= nDays02.floatValue) {
					ProgressStore.storeUnlockable(UnlockableIds.TimeAttackScoreDays02, 1f, false);
				}
			}
			//skipped a day or more
			else {
				// A gap of more than one day restarts the streak at 1 without touching the day
				// unlockables.
				timeAttacksInARow = 1;
			}
			
			
			
			SettingsStore.storeSetting(SettingsIds.timeAttackSubmitInARow, timeAttacksInARow);
			SettingsStore.storeSetting(SettingsIds.timeAttackSubmitLastDay, today);
		}
		
		
		
		
		
		
		//STORE SCORES
		int bestScore = ProgressStore.retrieveTimeAttackScore("best").score;
		// Beating the best by less than 100 also reports squeakyTime: best 500 and score 560 give
		// 600 > 560. A new best replaces the stored one, while every match overwrites the last
		// entry.
		if(match.playerScore > bestScore) {
			//beat best score
			if(bestScore+100 > match.playerScore) {
				SSAchievementManager.instance.updateAchievement(AchievementIds.squeakyTime, 100.0f);
			}
			isBest = true;
			ProgressStore.storeTimeAttack("best", backData);
			bestScore = match.playerScore;
		}

		ProgressStore.storeTimeAttack("last", backData);
		
		// The achievement and unlockable checks run after both score entries are stored.
		updateAchievements();
		ProgressStore.checkTimeAttackUnlockables();
		
	}
	
	public void startDraw ()
	{
		// Reached when the countdown started in startDrawOnCameraComplete ends.
		if (allStarCountDownOverlay != null) {
			UnityEngine.Object.Destroy (allStarCountDownOverlay.gameObject);
			allStarCountDownOverlay = null;
		}
		
		AudioManager.instance.stopHeartbeat ();
		timeAttackHUD.setActive (true);
		MessageBus.instance.dispatchGamePaused (false);					
		MessageBus.instance.GamePaused += gamePaused;
		AudioManager.instance.startHeartbeat ();
		
		// hasShownGoldenBall changes how the end is handled, and hasToEnd makes ballDestroyed end
		// the match once no balls remain after the golden ball.
		hasShownGoldenBall = true;
		hasToEnd = true;
		ballManager.instantiateGoldenBall();
		// goldenBallInGoal detaches itself on the first goal after this point.
		MessageBus.instance.BallInGoal += goldenBallInGoal;
	}
	
	private void startDrawOnCameraComplete () {
		game.gameCamera.onComplete -= startDrawOnCameraComplete;
		
		AudioManager.instance.startHeartbeat ();
		allStarCountDownOverlay = EntityManager.instance.instantiateAllStarCountDownOverlay ();
		allStarCountDownOverlay.init (3);
		// startDraw runs when this countdown ends; it resumes play and launches the golden ball.
		allStarCountDownOverlay.onCountDownEnd += startDraw;
	}
	
	private void goldenBallInGoal (Ball b)
	{
		MessageBus.instance.BallInGoal -= goldenBallInGoal;
		hasToDouble = true;
		// The win count persists across matches; the equality check reports the achievement on the
		// tenth win only.
		int doubleWins = SettingsStore.retrieveSetting<int> (SettingsIds.numberOfDoubleOrNothingWins) + 1;
		SettingsStore.storeSetting (SettingsIds.numberOfDoubleOrNothingWins, doubleWins);
		
		if(doubleWins == 10) {
			SSAchievementManager.instance.updateAchievement(AchievementIds.gamblingAddict, 100.0f);
		}
	}
	
	private void ballHit (BallHitInfo ballHitInfo)
	{
	}
	
	private void ballMissed (Ball b)
	{
		// A miss consumes an armed countdown at once, unlike ballDestroyed, which waits until no
		// balls remain.
		if(hasToShowCountDown){
			hasToShowCountDown = false;
			showCountDown ();
		}
	}
	
	/// <summary>
	/// Draws a formation from row cameraIndex whose camera differs from the current one, as
	/// countDownEnded does, but leaves subscribing to the camera's onComplete to the caller.
	/// </summary>
	private void changeCameraPosition(int cameraIndex) {
		string previousCameraId = cameraId;
		string formationId = String.Empty;
		while(previousCameraId == cameraId){
			int rand = UnityEngine.Random.Range(0, FormationManager.TimeAttackFormationIds.GetLength(1));
			formationId = FormationManager.TimeAttackFormationIds[cameraIndex, rand];
			cameraId = FormationManager.TimeAttackCameraIds[cameraIndex, rand];
		}
			
		CameraPosition formation = game.createFormation (formationId, cameraId);
		
		ballManager.transform.position = formation.cameraPosition;
		ballManager.transform.rotation = Quaternion.Euler(0, formation.cameraRotation.eulerAngles.y, 0);
		
		game.gameCamera.startCamera(formation.cameraPosition, formation.cameraRotation);
		goalKeeper.setGKPosition (formation.cameraPosition, formation.goalkeeperPosition);
	}
	
	
	/// <summary>
	/// The four missed-shot handlers differ only in the string key they look up for the HUD title
	/// shown at the shot's screen position.
	/// </summary>
	public void ballHitGoalPost(Vector2 screenPosition){
		string title = StringsStore.retrieve("hitThePost");
		timeAttackHUD.showMissedTitle(screenPosition, title);
	}

	public void ballHitGoalCrossBar(Vector2 screenPosition){
		string title = StringsStore.retrieve("hitTheCrossbar");
		timeAttackHUD.showMissedTitle(screenPosition, title);
	}

	public void ballCloseToPost(Vector2 screenPosition){
		string title = StringsStore.retrieve("soClose");
		timeAttackHUD.showMissedTitle(screenPosition, title);
	}

	public void ballMissedGoalPost(Vector2 screenPosition){
		string title = StringsStore.retrieve("missGoal");
		timeAttackHUD.showMissedTitle(screenPosition, title);
	}
	
}
