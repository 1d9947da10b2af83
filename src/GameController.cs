/*
 * Base class for game modes: it keeps the references passed to init and offers virtual hooks for
 * updates, pausing, time running out, goals, misses and forfeits. The base hooks do nothing except
 * endTime and forfeit, which remove the how-to-play overlay. init must run before any hook or
 * updateAchievements, because the fields are set only there. updateAchievements compares saved
 * totals with this match's goals, grants milestone achievements, then saves the new goal total.
 */
using System;
using UnityEngine;

public class GameController 
{
    protected Match match;
    protected BallManager ballManager;
    protected Game game;
    protected GoalKeeper goalKeeper;
    protected SoccerPlayer player;
    protected Overlay currentOverlay;

    protected bool hasShownGoldenBall;
    public bool hasToEnd;
    public float ballTimeCounter;
    /// <summary>
    /// Set by showHowToPlay; the base class never reads it.
    /// </summary>
    protected bool hasToShowHowToPlay;
    public bool hasToShowCountDown;
    protected HowToPlayOverlay howToPlayOverlay;

    public virtual void init(Match match, BallManager ballManager, Game game, GoalKeeper goalKeeper, SoccerPlayer player)
    {
        this.match = match;
        this.ballManager = ballManager;
        this.game = game;
        this.goalKeeper = goalKeeper;
        this.player = player;
    }

    public virtual void updateGame(float time)
    {
    }

    public virtual void gamePaused(bool isPause)
    {
    }

    public virtual void endTime()
    {
        destroyHowToPlayOverlay();
    }

    public virtual void ballInGoal(Ball ball)
    {
    }

    public virtual void ballMissed()
    {
    }

    /// <summary>
    /// Clears the button callback before destroying the overlay and nulls the field afterward, so a
    /// second call does nothing.
    /// </summary>
    protected void destroyHowToPlayOverlay()
    {
        if (howToPlayOverlay != null)
        {
            howToPlayOverlay.onContinueButtonClick = null;
            UnityEngine.Object.Destroy(howToPlayOverlay.gameObject);
            howToPlayOverlay = null;
        }
    }

    public void showHowToPlay()
    {
        hasToShowHowToPlay = true;
    }

    protected void updateAchievements()
    {
        // The game-count checks fire one below each milestone, so a stored count of 24 grants
        // cap25 and a count of 0 or less grants cap1.
        if (SettingsStore.retrieveSetting<int>(SettingsIds.numberOfGames) <= 0)
        {
            SSAchievementManager.instance.updateAchievement(AchievementIds.cap1, 100);

        }
        else if (SettingsStore.retrieveSetting<int>(SettingsIds.numberOfGames) == 24)
        {
            SSAchievementManager.instance.updateAchievement(AchievementIds.cap25, 100);
        }
        else if (SettingsStore.retrieveSetting<int>(SettingsIds.numberOfGames) == 49)
        {
            SSAchievementManager.instance.updateAchievement(AchievementIds.cap50, 100);
        }
        else if (SettingsStore.retrieveSetting<int>(SettingsIds.numberOfGames) == 74)
        {
            SSAchievementManager.instance.updateAchievement(AchievementIds.cap75, 100);
        }
        else if (SettingsStore.retrieveSetting<int>(SettingsIds.numberOfGames) == 99)
        {
            SSAchievementManager.instance.updateAchievement(AchievementIds.centurion, 100);
        }

        int totalGoals = SettingsStore.retrieveSetting<int>(SettingsIds.numberOfGoals);

        // Each goal milestone is granted only in the match that crosses it: a stored 45 plus 7
        // match goals gives 52 and grants wonderKid, but the next match starts from 52 and fails
        // the first test. One match can cross more than one milestone.
        if (totalGoals < 50 && (totalGoals + match.playerNumGoals) >= 50)
        {
            SSAchievementManager.instance.updateAchievement(AchievementIds.wonderKid, 100);
        }
        if (totalGoals < 200 && (totalGoals + match.playerNumGoals) >= 200)
        {
            SSAchievementManager.instance.updateAchievement(AchievementIds.seasonedPro, 100);
        }
        if (totalGoals < 500 && (totalGoals + match.playerNumGoals) >= 500)
        {
            SSAchievementManager.instance.updateAchievement(AchievementIds.veteran, 100);
        }
        // Stored after the checks, because they compare against the total from before this match.
        SettingsStore.storeSetting(SettingsIds.numberOfGoals, totalGoals + match.playerNumGoals);

        if (match.playerNumGoals == 0)
        {
            SSAchievementManager.instance.updateAchievement(AchievementIds.parkingTheBus, 100);
        }
    }

    public virtual void forfeit()
    {
        destroyHowToPlayOverlay();
    }
}
