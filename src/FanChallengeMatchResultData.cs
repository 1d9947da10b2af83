/// <summary>
/// Plain result of a fan challenge match: the outcome text, each team's points and gains, and the
/// player's points state before and after, held in FanChallengeMatchResultPoints.
/// </summary>
public class FanChallengeMatchResultData
{
	public string result; 
	public int playerTeamPoints; 
	public int playerTeamGain;
	public int opponentTeamPoints; 
	public int opponentTeamGain; 
	public FanChallengeMatchResultPoints pointsBefore;
	public FanChallengeMatchResultPoints pointsAfter;
}

public class FanChallengeMatchResultPoints
{
	public int points;
	public float level; 
	public int relegationLosses;
	public int pointsForNextLevel;
}
