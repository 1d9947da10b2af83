/// <summary>
/// Plain record of a match opponent: name, level, avatar, score and goals array.
/// </summary>
public class FanChallengeOpponentMatchData
{
	public string name;
	public float level; 
	public string avatar;
	public int score;
	public int[] goals;
}
