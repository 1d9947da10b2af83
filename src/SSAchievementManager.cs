/*
 * Maps the game's own achievement ids to the keys each store platform expects and forwards
 * progress to whichever platform the player is signed in to. A lazily created singleton builds two
 * dictionaries on first access, one for the Game Center keys and one for the Google Play keys,
 * both keyed by the AchievementIds values. updateAchievement checks each platform manager's
 * authenticated flag independently, so a player signed in to both has progress reported twice,
 * once per platform.
 */
using UnityEngine;
using System.Collections.Generic;

public class SSAchievementManager
{
    /// <summary>
    /// Keys sent to GameCenterManager; each constant is stored in achievementIos under the matching
    /// AchievementIds value.
    /// </summary>
    private const string worldBeatersIos = "worldBeaters";
    private const string worldDominatorIos = "worldDominator";
    private const string globalSuperstarIos = "globalSuperstar";
    private const string gamblingAddictIos = "gamblingAddict";
    private const string hatTrickHeroIos = "hatTrickHero";
    private const string buildingBlocksIos = "buildingBlocks";
    private const string cap1Ios = "1Cap";
    private const string cap25Ios = "25Cap";
    private const string cap50Ios = "50Cap";
    private const string cap75Ios = "75Cap";
    private const string centurionIos = "centurion";
    private const string mOTMIos = "mOTM";
    private const string wonderKidIos = "wonderKid";
    private const string seasonedProIos = "seasonedPro";
    private const string veteranIos = "veteran";
    private const string corridorOfUncertaintyIos = "corridorOfUncertainty";
    private const string swagIos = "swag";
    private const string goldBallsIos = "goldBalls";
    private const string friendlyCompetitionIos = "friendlyCompetition";
    private const string topIos = "top";
    private const string dummyKingIos = "dummyKing";
    private const string fergieTimeIos = "fergieTime";
    private const string goldenGoalIos = "goldenGoal";
    private const string playtoWhistleIos = "playtoWhistle";
    private const string rowZIos = "rowZ";
    private const string parkingTheBusIos = "parkingBus";
    private const string squeakyTimeIos = "squeakyTime";
    private const string onARollIos = "onARoll";

    /// <summary>
    /// Keys sent to GooglePlusManager, stored in achievementAnd; they are opaque platform ids and
    /// must be used exactly as written.
    /// </summary>
    private const string worldBeatersAnd = "CgkI-7WP76oGEAIQBw";
    private const string worldDominatorAnd = "CgkI-7WP76oGEAIQCA";
    private const string globalSuperstarAnd = "CgkI-7WP76oGEAIQCQ";
    private const string gamblingAddictAnd = "CgkI-7WP76oGEAIQBA";
    private const string hatTrickHeroAnd = "CgkI-7WP76oGEAIQCg";
    private const string buildingBlocksAnd = "CgkI-7WP76oGEAIQAg";
    private const string cap1And = "CgkI-7WP76oGEAIQAA";
    private const string cap25And = "CgkI-7WP76oGEAIQCw";
    private const string cap50And = "CgkI-7WP76oGEAIQDA";
    private const string cap75And = "CgkI-7WP76oGEAIQDQ";
    private const string centurionAnd = "CgkI-7WP76oGEAIQDg";
    private const string mOTMAnd = "CgkI-7WP76oGEAIQDw";
    private const string wonderKidAnd = "CgkI-7WP76oGEAIQAQ";
    private const string seasonedProAnd = "CgkI-7WP76oGEAIQEA";
    private const string veteranAnd = "CgkI-7WP76oGEAIQEQ";
    private const string corridorOfUncertaintyAnd = "CgkI-7WP76oGEAIQEg";
    private const string swagAnd = "CgkI-7WP76oGEAIQEw";
    private const string goldBallsAnd = "CgkI-7WP76oGEAIQFA";
    private const string friendlyCompetitionAnd = "CgkI-7WP76oGEAIQFQ";
    private const string topAnd = "CgkI-7WP76oGEAIQFg";
    private const string dummyKingAnd = "CgkI-7WP76oGEAIQFw";
    private const string fergieTimeAnd = "CgkI-7WP76oGEAIQGA";
    private const string goldenGoalAnd = "CgkI-7WP76oGEAIQAw";
    private const string playtoWhistleAnd = "CgkI-7WP76oGEAIQGQ";
    private const string rowZAnd = "CgkI-7WP76oGEAIQGg";
    private const string parkingTheBusAnd = "CgkI-7WP76oGEAIQGw";
    private const string squeakyTimeAnd = "CgkI-7WP76oGEAIQHA";
    private const string onARollAnd = "CgkI-7WP76oGEAIQHQ";

    /// <summary>
    /// Holds the single shared instance; it stays null until the instance property is first read.
    /// </summary>
    private static SSAchievementManager _instance = null;

    /// <summary>
    /// Game Center key per game achievement id, 28 entries filled by init.
    /// </summary>
    private Dictionary<string, string> achievementIos;
    /// <summary>
    /// Google Play key per game achievement id, with the same 28 keys as achievementIos.
    /// </summary>
    private Dictionary<string, string> achievementAnd;

    /// <summary>
    /// Returns the shared instance, creating and filling it on the first read.
    /// </summary>
    public static SSAchievementManager instance
    {
        get
        {
            if (SSAchievementManager._instance == null)
            {
                SSAchievementManager._instance = new SSAchievementManager();
                // init must run before the instance is returned, otherwise updateAchievement would
                // index null dictionaries.
                SSAchievementManager._instance.init();
            }
            return SSAchievementManager._instance;
        }
    }

    /// <summary>
    /// Translates the game's achievement id into a platform key and passes progress through
    /// unchanged to every authenticated platform.
    /// </summary>
    public void updateAchievement(string achievementId, float progress)
    {
        // The dictionary lookup sits inside the authenticated check, so with neither platform
        // signed in an unknown achievementId causes no lookup at all.
        if (GooglePlusManager.instance.authenticated == true)
        {
            // The Dictionary indexer throws KeyNotFoundException when achievementId has no entry,
            // which stops the Game Center report below as well.
            string googleProjectAchievementKey = this.achievementAnd[achievementId];
            GooglePlusManager.instance.updateAchievement(googleProjectAchievementKey, progress);
        }
        // Checked separately from the Google branch, so both platforms receive the update when
        // both are authenticated.
        if (GameCenterManager.instance.authenticated == true)
        {
            // Same lookup rule as the Google branch: an id missing from achievementIos throws
            // here.
            string appleProjectAchievementKey = this.achievementIos[achievementId];
            GameCenterManager.instance.updateAchievement(appleProjectAchievementKey, progress);
        }
    }

    /// <summary>
    /// Fills both lookup tables; a new achievement needs a constant and an Add line in each table,
    /// or updates for it will throw on that platform.
    /// </summary>
    private void init()
    {
        // Dictionary.Add throws ArgumentException on a duplicate key, so two AchievementIds values
        // that compare equal would make the first instance access fail.
        this.achievementIos = new Dictionary<string, string>();
        this.achievementIos.Add(AchievementIds.worldBeaters, SSAchievementManager.worldBeatersIos);
        this.achievementIos.Add(AchievementIds.worldDominator, SSAchievementManager.worldDominatorIos);
        this.achievementIos.Add(AchievementIds.globalSuperstar, SSAchievementManager.globalSuperstarIos);
        this.achievementIos.Add(AchievementIds.gamblingAddict, SSAchievementManager.gamblingAddictIos);
        this.achievementIos.Add(AchievementIds.hatTrickHero, SSAchievementManager.hatTrickHeroIos);
        this.achievementIos.Add(AchievementIds.buildingBlocks, SSAchievementManager.buildingBlocksIos);
        this.achievementIos.Add(AchievementIds.cap1, SSAchievementManager.cap1Ios);
        this.achievementIos.Add(AchievementIds.cap25, SSAchievementManager.cap25Ios);
        this.achievementIos.Add(AchievementIds.cap50, SSAchievementManager.cap50Ios);
        this.achievementIos.Add(AchievementIds.cap75, SSAchievementManager.cap75Ios);
        this.achievementIos.Add(AchievementIds.centurion, SSAchievementManager.centurionIos);
        this.achievementIos.Add(AchievementIds.mOTM, SSAchievementManager.mOTMIos);
        this.achievementIos.Add(AchievementIds.wonderKid, SSAchievementManager.wonderKidIos);
        this.achievementIos.Add(AchievementIds.seasonedPro, SSAchievementManager.seasonedProIos);
        this.achievementIos.Add(AchievementIds.veteran, SSAchievementManager.veteranIos);
        this.achievementIos.Add(AchievementIds.corridorOfUncertainty, SSAchievementManager.corridorOfUncertaintyIos);
        this.achievementIos.Add(AchievementIds.swag, SSAchievementManager.swagIos);
        this.achievementIos.Add(AchievementIds.goldBalls, SSAchievementManager.goldBallsIos);
        this.achievementIos.Add(AchievementIds.friendlyCompetition, SSAchievementManager.friendlyCompetitionIos);
        this.achievementIos.Add(AchievementIds.top, SSAchievementManager.topIos);
        this.achievementIos.Add(AchievementIds.dummyKing, SSAchievementManager.dummyKingIos);
        this.achievementIos.Add(AchievementIds.fergieTime, SSAchievementManager.fergieTimeIos);
        this.achievementIos.Add(AchievementIds.goldenGoal, SSAchievementManager.goldenGoalIos);
        this.achievementIos.Add(AchievementIds.playtoWhistle, SSAchievementManager.playtoWhistleIos);
        this.achievementIos.Add(AchievementIds.rowZ, SSAchievementManager.rowZIos);
        this.achievementIos.Add(AchievementIds.parkingTheBus, SSAchievementManager.parkingTheBusIos);
        this.achievementIos.Add(AchievementIds.squeakyTime, SSAchievementManager.squeakyTimeIos);
        this.achievementIos.Add(AchievementIds.onARoll, SSAchievementManager.onARollIos);

        // Keys and order match the Game Center table above, entry for entry.
        this.achievementAnd = new Dictionary<string, string>();
        this.achievementAnd.Add(AchievementIds.worldBeaters, SSAchievementManager.worldBeatersAnd);
        this.achievementAnd.Add(AchievementIds.worldDominator, SSAchievementManager.worldDominatorAnd);
        this.achievementAnd.Add(AchievementIds.globalSuperstar, SSAchievementManager.globalSuperstarAnd);
        this.achievementAnd.Add(AchievementIds.gamblingAddict, SSAchievementManager.gamblingAddictAnd);
        this.achievementAnd.Add(AchievementIds.hatTrickHero, SSAchievementManager.hatTrickHeroAnd);
        this.achievementAnd.Add(AchievementIds.buildingBlocks, SSAchievementManager.buildingBlocksAnd);
        this.achievementAnd.Add(AchievementIds.cap1, SSAchievementManager.cap1And);
        this.achievementAnd.Add(AchievementIds.cap25, SSAchievementManager.cap25And);
        this.achievementAnd.Add(AchievementIds.cap50, SSAchievementManager.cap50And);
        this.achievementAnd.Add(AchievementIds.cap75, SSAchievementManager.cap75And);
        this.achievementAnd.Add(AchievementIds.centurion, SSAchievementManager.centurionAnd);
        this.achievementAnd.Add(AchievementIds.mOTM, SSAchievementManager.mOTMAnd);
        this.achievementAnd.Add(AchievementIds.wonderKid, SSAchievementManager.wonderKidAnd);
        this.achievementAnd.Add(AchievementIds.seasonedPro, SSAchievementManager.seasonedProAnd);
        this.achievementAnd.Add(AchievementIds.veteran, SSAchievementManager.veteranAnd);
        this.achievementAnd.Add(AchievementIds.corridorOfUncertainty, SSAchievementManager.corridorOfUncertaintyAnd);
        this.achievementAnd.Add(AchievementIds.swag, SSAchievementManager.swagAnd);
        this.achievementAnd.Add(AchievementIds.goldBalls, SSAchievementManager.goldBallsAnd);
        this.achievementAnd.Add(AchievementIds.friendlyCompetition, SSAchievementManager.friendlyCompetitionAnd);
        this.achievementAnd.Add(AchievementIds.top, SSAchievementManager.topAnd);
        this.achievementAnd.Add(AchievementIds.dummyKing, SSAchievementManager.dummyKingAnd);
        this.achievementAnd.Add(AchievementIds.fergieTime, SSAchievementManager.fergieTimeAnd);
        this.achievementAnd.Add(AchievementIds.goldenGoal, SSAchievementManager.goldenGoalAnd);
        this.achievementAnd.Add(AchievementIds.playtoWhistle, SSAchievementManager.playtoWhistleAnd);
        this.achievementAnd.Add(AchievementIds.rowZ, SSAchievementManager.rowZAnd);
        this.achievementAnd.Add(AchievementIds.parkingTheBus, SSAchievementManager.parkingTheBusAnd);
        this.achievementAnd.Add(AchievementIds.squeakyTime, SSAchievementManager.squeakyTimeAnd);
        this.achievementAnd.Add(AchievementIds.onARoll, SSAchievementManager.onARollAnd);
    }
}
