/// <summary>
/// Plain record tying a challenge and scenario to a fixture, an opponent and a swap flag.
/// </summary>
public class FanChallengeMatchData
{
	public int challengeId; 
	public int scenarioId;
	public FanChallengePlayerFixtureData fixture;
	public FanChallengeOpponentMatchData opponent;
	public bool canSwapOpponent; 
}
