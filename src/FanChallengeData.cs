/// <summary>
/// Plain data for a fan challenge: a champion team row and a challenge with its scores.
/// </summary>
public class FanChallengeChampionTeam
{
	public string name;
	public int position;
	public int champions;
	public int id;
}

public class FanChallengeData
{
	public long endTime;
	public FanChallengeScoreData[] scores;
	public string country;
	public int goals;
}
