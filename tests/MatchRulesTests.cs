using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[Collection(GameWorld.Collection)]
public class MatchRulesTests
{
    // The fan-challenge opponent scores at the goal times the server sent, one second early.
    [Fact]
    public void OpponentScoresAtTheServersGoalTimes()
    {
        var scorer = new FanChallengeOpponentScorer(new[] { 12, 40, 41 });
        Assert.Equal(0, scorer.getScore(10.9f));
        Assert.Equal(1, scorer.getScore(11f));
        Assert.Equal(3, scorer.getScore(40f));
        scorer.stopScoring();
        Assert.Equal(3, scorer.getScore(90f));
    }

    // A fan level's whole part is the rank and its fraction the progress in sixths; rank 1 is always full.
    [Fact]
    public void FanLevelGivesRankAndProgress()
    {
        int rank = 0, progress = 0;
        FanChallengePlayerData.parseLevel(3.5f, ref rank, ref progress);
        Assert.Equal(new[] { 3, 3 }, new[] { rank, progress });
        FanChallengePlayerData.parseLevel(1.25f, ref rank, ref progress);
        Assert.Equal(new[] { 1, 6 }, new[] { rank, progress });
    }

    // Versions compare by number, part by part (2.0.10 is newer than 2.0.7.6); a malformed one is 0.
    [Fact]
    public void VersionsCompareByNumberPartByPart()
    {
        Assert.True(StickUtil.versionAsInt("2.0.10") > StickUtil.versionAsInt(AppConfig.version));
        Assert.Equal(StickUtil.versionAsInt("2.0.7"), StickUtil.versionAsInt(AppConfig.version));
        Assert.Equal(0, StickUtil.versionAsInt("2.0"));
        Assert.Equal(0, StickUtil.versionAsInt("2.x.1"));
    }

    // A country that has a fixture never meets itself: the opponents before it move one place on.
    [Fact]
    public void WorldDominationFixturesSkipThePlayersCountry()
    {
        GameWorld.Open();
        string[] table = MatchesStore.retrieveAllMatches().Select(m => m.teamId).ToArray();
        Assert.Equal(new[] { "Ghana", "Mexico", "Japan" }, table.Take(3));
        SettingsStore.storeSetting(SettingsIds.country, "Japan");
        MatchData[] fixtures = MatchesStore.retrieveAllMatches();
        Assert.Equal(new[] { "Scotland", "Ghana", "Mexico", "Netherlands" }, fixtures.Take(4).Select(m => m.teamId));
        Assert.Equal(table.Skip(3), fixtures.Skip(3).Select(m => m.teamId));
        Assert.Equal(Enumerable.Range(1, table.Length), fixtures.Select(m => m.worldDomIndex));
    }

    static WorldDomScoreData Result(string level, int goals, int against, int stars)
    {
        return new WorldDomScoreData { id = level, playerGoals = goals, opponentGoals = against, stars = stars, won = stars > 0 };
    }

    // Signing in merges the account's progress: a level takes the account's result when it has more
    // stars or a better goal difference (or the local one is 0-0); the time-attack scores only when
    // the account's best is higher; the account's boots are owned with their achievements complete.
    [Fact]
    public void SignInKeepsTheBetterOfLocalAndAccountResults()
    {
        GameWorld.Open();
        ProgressStore.storeWorldDom(Result("worldDom01", 2, 0, 1));
        ProgressStore.storeWorldDom(Result("worldDom02", 5, 0, 3));
        ProgressStore.storeWorldDom(Result("worldDom03", 0, 0, 0));
        ProgressStore.storeTimeAttack("best", new TimeAttackScoreData { score = 5000 });
        var account = new UserData { playerId = "9", displayName = "ann", country = "Japan", avatar = "", boots = new[] { "boots_06" },
            worldDomScores = new[] { Result("worldDom01", 4, 1, 2), Result("worldDom02", 3, 0, 2), Result("worldDom03", 1, 2, 0), Result("worldDom04", 1, 0, 1) },
            timeAttackBestScore = 3000, timeAttackLastScore = 3000 };
        ProgressStore.StorePlayerProgress(account);
        Assert.Equal(new[] { 2, 3, 0, 1 }, new[] { 1, 2, 3, 4 }.Select(i => ProgressStore.retrieveStarsForLevel("worldDom0" + i)));
        Assert.Equal(2, ProgressStore.retrieveWorldDomById("worldDom03").opponentGoals);
        Assert.Equal(5000, ProgressStore.retrieveTimeAttackScore("best").score);
        Assert.Equal(9, SettingsStore.retrieveSetting<int>(SettingsIds.playerId));
        Assert.Equal("Japan", SettingsStore.retrieveSetting<string>(SettingsIds.country));
        Assert.True(BootsStore.retrieveBootById("boots_06").owned);
        Assert.All(BootsStore.retrieveBootById("boots_06").unlockableIds, id => Assert.Equal(1f, ProgressStore.retrieveUnlockable(id)));
        Assert.Equal(1f, ProgressStore.retrieveUnlockable(UnlockableIds.BeatWorldDomLevel01));

        account.timeAttackBestScore = 8000;
        account.timeAttackLastScore = 100;
        ProgressStore.StorePlayerProgress(account);
        Assert.Equal(8000, ProgressStore.retrieveTimeAttackScore("best").score);
        Assert.Equal(100, ProgressStore.retrieveTimeAttackScore("last").score);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>A number field of each post kept in the queue that has it, oldest first.</summary>
    static int[] Posted(string field)
    {
        return GameWorld.Query("SELECT body FROM pendingPosts ORDER BY id").Select(b => Regex.Match(EncryptionHelper.DecryptString((string)b), "\"" + field + "\": *(-?\\d+)"))
            .Where(m => m.Success).Select(m => int.Parse(m.Groups[1].Value)).ToArray();
    }

    static Ball GoldenBall() { return UnityEngine.Object.FindObjectsOfType<Ball>().FirstOrDefault(b => b.isGolden); }

    /// <summary>Scores each goal as the goal trigger does, while the ball is in play.</summary>
    static void Goals(int goals)
    {
        for (int i = 0; i < goals; i++) MessageBus.instance.dispatchBallInGoal(UnityEngine.Object.FindObjectOfType<Ball>());
    }

    /// <summary>Plays a time attack: the goals, out of time, then double or nothing (null: no; true: the golden ball scores).</summary>
    static int PlayTimeAttack(int goals, bool? golden)
    {
        Match match = GameWorld.TimeAttack();
        GameWorld.Play(match);
        float time = match.time;
        Goals(goals);
        Assert.Equal(time + goals * GameConfig.goalTime, match.time);
        Assert.Equal(goals * GameConfig.goalScore, match.playerScore);
        GameWorld.Until(() => ScreenPrint.Find("yesButton") != null);
        GameWorld.Tap(golden == null ? "noButton" : "yesButton");
        if (golden == true)
        {
            GameWorld.Until(() => GoldenBall() != null);
            MessageBus.instance.dispatchBallInGoal(GoldenBall());
        }
        GameWorld.Until(() => UnityEngine.Object.FindObjectOfType<AllStarPostMatchOverlay>() != null);
        return ProgressStore.retrieveTimeAttackScore("last").score;
    }

    // Each goal adds points and seconds. At the end "no" keeps the score, a golden-ball goal
    // doubles it (its own goal counted) and a golden-ball miss leaves nothing; the best stays the
    // best, and each final score is posted.
    [Fact]
    public void TimeAttackScoresGoalsAndDoubleOrNothing()
    {
        GameWorld.Open();
        Assert.Equal(2 * GameConfig.goalScore, PlayTimeAttack(2, null));
        Assert.Equal(2 * 3 * GameConfig.goalScore, PlayTimeAttack(2, true));
        Assert.Equal(0, PlayTimeAttack(3, false));
        Assert.Equal(2 * 3 * GameConfig.goalScore, ProgressStore.retrieveTimeAttackScore("best").score);
        Assert.Equal(new[] { 8000, 24000, 0 }, Posted("points"));
        Assert.Empty(Engine.Errors);
    }

    // Out of time, extra time costs a time token: with none the buy button leads to the token shop;
    // with one it is spent and the match goes on for the bought time.
    [Fact]
    public void ExtraTimeTakesATimeToken()
    {
        GameWorld.Open();
        Match match = GameWorld.TimeAttack();
        GameWorld.Play(match);
        GameWorld.Until(() => ScreenPrint.Find("buyTimeButton") != null);
        GameWorld.Tap("buyTimeButton");
        GameWorld.Run(1);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<TimeAttackUpsellOverlay>());
        Assert.Equal(0f, match.time);
        GameWorld.Tap("backButton");
        GameWorld.Run(1);
        Unibiller.CreditBalance("Time Token", 1);
        Assert.True(GameWorld.Tap("buyTimeButton"));
        GameWorld.Run(1);
        Assert.Equal(0m, Unibiller.GetCurrencyBalance("Time Token"));
        Assert.InRange(match.time, GameConfig.allStarBoughtTime - 1.1f, GameConfig.allStarBoughtTime - 0.9f);
        Assert.Null(ScreenPrint.Find("buyTimeButton"));
        Assert.Empty(Engine.Errors);
    }

    /// <summary>Plays the first world-domination level to its end: the goals before the whistle, a draw decided by the golden ball.</summary>
    static void PlayWorldDomination(int goals, int opponentGoals, bool goldenGoal = false)
    {
        MatchData level = MatchesStore.retrieveAllMatches()[0];
        var match = new Match { opponentTargetNumGoals = opponentGoals, matchConfig = new MatchConfig { gameMode = "worldDom",
            matchId = level.matchId, worldDomIndex = level.worldDomIndex, matchData = level, bootsData = BootsStore.retrieveBootById("boots_01"),
            playerTeam = TeamsStore.retrieveTeamById("Brazil"), opponentTeam = TeamsStore.retrieveTeamById(level.teamId) } };
        GameWorld.Play(match);
        Goals(goals);
        GameWorld.Until(() => UnityEngine.Object.FindObjectOfType<WorldDomDrawOverlay>() != null || UnityEngine.Object.FindObjectOfType<WorldDomEndGameOverlay>() != null);
        Assert.Equal(opponentGoals, match.opponentNumGoals);
        if (goldenGoal)
        {
            GameWorld.Tap("continueButton");
            GameWorld.Until(() => GoldenBall() != null);
            MessageBus.instance.dispatchBallInGoal(GoldenBall());
            GameWorld.Until(() => UnityEngine.Object.FindObjectOfType<WorldDomEndGameOverlay>() != null);
        }
    }

    // Stars by goal difference: 5 or more 3, 3 or more 2, a win 1, otherwise 0; a draw goes to the
    // golden ball. The level keeps its best result (dominated from one star) and each result is posted.
    [Fact]
    public void WorldDominationStarsFromTheGoalDifference()
    {
        GameWorld.Open();
        SettingsStore.storeSetting(SettingsIds.country, "Brazil");
        string level = MatchesStore.retrieveAllMatches()[0].matchId;
        PlayWorldDomination(0, 1);
        Assert.False(ProgressStore.hasDominatedLevel(level));
        PlayWorldDomination(3, 0);
        Assert.Equal(2, ProgressStore.retrieveStarsForLevel(level));
        PlayWorldDomination(0, 0, true);
        Assert.Equal(2, ProgressStore.retrieveStarsForLevel(level));
        PlayWorldDomination(5, 0);
        Assert.Equal(3, ProgressStore.retrieveStarsForLevel(level));
        Assert.True(ProgressStore.hasDominatedLevel(level));
        Assert.Equal(new[] { 0, 2, 1, 3 }, Posted("stars"));
        Assert.Empty(Engine.Errors);
    }
}
