/// <summary>
/// Plain record of a fan challenge fixture's status, opponent, end time and id.
/// </summary>
public class FanChallengeFixtureData
{
	public string status; 
	public string opponentTeam; 
	public int endTime; 
	public int fixtureId; 
}
