using Xunit;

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
}
