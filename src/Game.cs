/*
 * Drives a single match scene. Start takes the current match from MatchManager, resets its
 * counters, subscribes to ball and pause messages, picks a controller for the game mode and hands
 * it the scene objects. Each unpaused frame counts the match clock down and forwards the frame to
 * the controller; once the clock reaches zero, it asks the controller to end the time instead.
 * Ball hits and misses restart a delivery timer that spawns the next ball, while the other
 * listeners keep streak counters and award achievements. Both scene exits fade in the transition
 * overlay before loading the main scene.
 */
using UnityEngine;

using System;

public class Game : MonoBehaviour
{
	public Match match;
	
	public MeshRenderer crowdRendererLeft, crowdRendererRight;
	
	private bool isPaused = false;
	
	public FormationManager formationManager;
	
	public BallManager ballManager;
	
	public GameCamera gameCamera;
	
	public GoalKeeper goalKeeper;
	
	public SoccerPlayer player;
	
	private TransitionOverlay transitionOverlay;
	
	private GameController gameController;
	
	private float ballTimeCounter;
	
	private int ballsMissedInARow = 0;
	
	private int ballsOverCrossbarInARow = 0;
	
	void Update()
	{
		if (!isPaused)
		{
			updateGame();
		}
	}
	
	void Start()
	{
		// entry point, everything must have been initialized before here

		match = MatchManager.instance.currentMatch;
		
		match.totalTime = 0;
		match.playerScore = 0;
		// used to carry over the result to the end screen
		match.playerNumGoals = 0;
		TouchTracker.StartTracking();
		
		MessageBus.instance.BallInGoal += ballInGoal;
		MessageBus.instance.BallHit += ballHit;
		MessageBus.instance.BallMissed += ballMissed;
		MessageBus.instance.BallHitPost += ballHitPost;
		MessageBus.instance.BallDestroyed += ballDestroyed;
		MessageBus.instance.GamePaused += gamePaused;

		// fanChallenge and worldDom get their own controllers; allStar and any unknown mode use
		// the time-attack controller.
		switch (MatchManager.instance.currentMatch.matchConfig.gameMode)
		{
			case ("fanChallenge"):
				gameController = new FanChallengeGameController();
				break;
			case ("worldDom"):
				gameController = new WorldDomGameController();
				break;
			case ("allStar"):
				gameController = new TimeAttackGameController();
				break;
			default:
				gameController = new TimeAttackGameController();
				break;
		}

		goalKeeper.init(gameCamera.transform, match.matchConfig.opponentTeam);
		// The controller's init may dispatch a pause, which the GamePaused listener subscribed
		// above turns into isPaused.
		gameController.init(match, ballManager, this, goalKeeper, player);
		
		// worldDom crowds take the opponent's main colour and fanChallenge crowds the player
		// team's; other modes keep the material's colour.
		if (MatchManager.instance.currentMatch.matchConfig.gameMode == "worldDom")
		{
			crowdRendererLeft.material.color = StickUtil.hexToColor(match.matchConfig.opponentTeam.mainColour);
			crowdRendererRight.material.color = StickUtil.hexToColor(match.matchConfig.opponentTeam.mainColour);
		}
		else if (MatchManager.instance.currentMatch.matchConfig.gameMode == "fanChallenge")
		{
			crowdRendererLeft.material.color = StickUtil.hexToColor(match.matchConfig.playerTeam.mainColour);
			crowdRendererRight.material.color = StickUtil.hexToColor(match.matchConfig.playerTeam.mainColour);
		}
		
		transitionOverlay = MenuManager.instance.getTransitionOverlay();
		transitionOverlay.init();
		transitionOverlay.fadeOut();
	}
	
	void updateGame()
	{
		// Once the clock is at zero, endTime is called again on every unpaused frame until the
		// controller pauses or extends the game.
		if (match.time <= 0)
		{	
			endTime();
		}
		else
		{
			match.totalTime += Time.deltaTime;
				
			match.time -= Time.deltaTime;
			// Clamping with the value itself as the maximum only stops it going below zero, so a
			// long frame never leaves negative time.
			match.time = Mathf.Clamp(match.time, 0, match.time);
			
			gameController.updateGame(Time.deltaTime);
		}
		
		// The next ball spawns timeBetweenDeliveries after a hit or miss. The countdown holds
		// while the controller is ending the time or showing a countdown. It crosses zero once per
		// reset, so each hit or miss yields one ball.
		if ((ballTimeCounter > 0) && !gameController.hasToEnd && !gameController.hasToShowCountDown)
		{
			ballTimeCounter -= Time.deltaTime;
			
			if (ballTimeCounter <= 0)
			{
				ballManager.instantiateBall();
			}
		}
	}

	public void returnToMainMenu()
	{
		// Leaving by this route also marks the match as forfeited, including at a normal match
		// end.
		match.hasForfeited = true;
		
		transitionOverlay.fadeComplete += returnToMainMenuReady;
		transitionOverlay.fadeIn();
	}
	
	private void returnToMainMenuReady()
	{
		transitionOverlay.fadeComplete -= returnToMainMenuReady;
		Application.LoadLevel("Main");
	}
	
	public void gotoFanChallengeRankMenu()
	{
		match.hasForfeited = true;
		
		transitionOverlay.fadeComplete += gotoFanChallengeRankMenuReady;
		transitionOverlay.fadeIn();
	}
	
	private void gotoFanChallengeRankMenuReady()
	{
		transitionOverlay.fadeComplete -= gotoFanChallengeRankMenuReady;
		Application.LoadLevel("Main");
	}
	
	// Message Listeners
	
	private void ballInGoal(Ball ball)
	{
		match.playerNumGoals++;
		
		// playerNumGoalsInARow changes only in ballDestroyed, so this check does not include the
		// current goal unless that has already run.
		if (match.playerNumGoalsInARow >= 3)
		{
			AudioManager.instance.play(AudioIds.CrowdSpecial);
		}
		else if (UnityEngine.Random.value < 0.5f)
		{
			AudioManager.instance.play(AudioIds.CrowdGoal);
		}
		else
		{
			AudioManager.instance.play(AudioIds.CrowdGoal2);
		}
		
		if (ball.didHitDefender)
		{
			int numDeflections = SettingsStore.retrieveSetting<int>(SettingsIds.numberOfDeflections);
			// True only for the deflected goal that takes the stored count from 4 to 5.
			if ((numDeflections < 5) && ((numDeflections+1) >=5))
			{
				SSAchievementManager.instance.updateAchievement(AchievementIds.corridorOfUncertainty, 100f);
			}
			
			SettingsStore.storeSetting(SettingsIds.numberOfDeflections, numDeflections+1);
		}
		
		// Granted when a goal comes with a second or less left and puts the player exactly one
		// ahead, such as 2-2 becoming 3-2.
		if ((match.time <= 1) && ((match.playerNumGoals-1) == match.opponentNumGoals))
		{
			SSAchievementManager.instance.updateAchievement(AchievementIds.fergieTime, 100f);
		}
		
		if (ball.isGolden)
		{
			int goldenBallGoals = SettingsStore.retrieveSetting<int>(SettingsIds.numberOfGoldenBallGoals) + 1;
			SettingsStore.storeSetting(SettingsIds.numberOfGoldenBallGoals, goldenBallGoals);

			if (goldenBallGoals >= GameConfig.numGoldenBalls)
			{
				SSAchievementManager.instance.updateAchievement(AchievementIds.goldBalls, 100f);
			}
		}
		
		FlurryAnalytics.logEvent("Goal scored", false);
	}
	
	private void ballHit(BallHitInfo ballHitInfo)
	{
		match.playerScore += GameConfig.hitBallScore;
			
		ballsMissedInARow = 0;
		
		gameCamera.startPan(ballHitInfo.ball.transform);
		// Restarting the delivery timer here and in ballMissed is what schedules the next ball.
		ballTimeCounter = ConfigurationParameters.timeBetweenDeliveries;
	}
	
	private void ballMissed(Ball ball)
	{
		ballTimeCounter = ConfigurationParameters.timeBetweenDeliveries;
		
		ballsMissedInARow++;
		
		// Fires only on the third consecutive miss; ballHit is the only thing that resets the run.
		if (ballsMissedInARow == 3)
		{
			SSAchievementManager.instance.updateAchievement(AchievementIds.dummyKing, 100f);
		}

		// The tutorial is requested on every numMissedBalls-th consecutive miss.
		if ((ballsMissedInARow % GameConfig.numMissedBalls) == 0)
		{
			gameController.showHowToPlay();
		}
	}
	
	private void ballHitPost(Ball ball)
	{
		match.playerScore += GameConfig.hitPostScore;
	}
	
	private void ballDestroyed(Ball ball)
	{
		// Counts consecutive balls over the crossbar; any other ball resets the run, and the
		// achievement fires at exactly three.
		if (ball.wentOverCrossbar)
		{
			ballsOverCrossbarInARow ++;
		}
		else
		{
			ballsOverCrossbarInARow = 0;
		}
		if (ballsOverCrossbarInARow == 3)
		{
			SSAchievementManager.instance.updateAchievement(AchievementIds.rowZ, 100f);
		}
		
		if (!ball.wentInGoal)
		{
			match.playerNumGoalsInARow = 0;
		}
		else
		{
			match.playerNumGoalsInARow++;
		}
		
		// The run is counted in every mode, but this achievement is granted only in worldDom.
		if (match.playerNumGoalsInARow == 3 && match.matchConfig.gameMode == "worldDom")
		{
			SSAchievementManager.instance.updateAchievement(AchievementIds.hatTrickHero, 100f);
		}
	}
	
	private void gamePaused(bool isPaused)
	{
		this.isPaused = isPaused;
	}
	
	public void resumeGame(float extraTime)
	{
		isPaused = false;
		// Unpauses directly, without a pause message, and adds time to the clock.
		match.time += extraTime;
		goalKeeper.setReady();
	}
	
	public CameraPosition createFormation(string formationId, string cameraId)
	{
		// Defenders are always set up with the opponent team's config.
		return formationManager.createFormation(formationId, cameraId, match.matchConfig.opponentTeam);
	}
	
	private void endTime()
	{	
		gameController.endTime();
	}
	
	public void forfeit()
	{		
		match.hasForfeited = true;
		gameController.forfeit();
	}
}
