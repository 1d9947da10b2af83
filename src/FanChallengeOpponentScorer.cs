/// <summary>
/// Releases a scripted opponent's goals from a fixed list of times. Each getScore call counts the
/// next pending goal once the elapsed time is within one second of it, until stopScoring freezes
/// the total.
/// </summary>
public class FanChallengeOpponentScorer
{
	private const float SCORE_TIME_BAND = 0.2f;
	
	private int currentScore;
	
	private int currentGoalIndex;
	
	private int[] opponentGoalTimes;
	
	private bool canScore = true;
	
	public FanChallengeOpponentScorer(int[] goalTimes)
	{
		opponentGoalTimes = goalTimes;
		currentScore = currentGoalIndex = 0;
	}

	public int getScore(float currentTime)
	{
		if (!canScore)
		{
			return currentScore;
		}
		
		// At most two goals are released per call: with times {30, 31} at 30.5, both thresholds 29
		// and 30 are passed and the score becomes 2.
		if ((currentGoalIndex < opponentGoalTimes.Length) && (currentTime >= (opponentGoalTimes[currentGoalIndex] - 1)))
		{
			currentGoalIndex++;
			currentScore++;

			if ((currentGoalIndex < opponentGoalTimes.Length) && (currentTime >= (opponentGoalTimes[currentGoalIndex] - 1)))
			{
				currentGoalIndex++;
				currentScore++;
			}
		}
	
		return currentScore;
	}
	
	public void stopScoring()
	{
		canScore = false;
	}
}
