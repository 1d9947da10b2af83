/// <summary>
/// Holds game mode names as string constants, each equal to its field name.
/// </summary>
public class GameModes
{
	public const string fanChallenge = "fanChallenge";
	public const string worldDom = "worldDom";
	public const string allStar = "allStar";
	public const string practice = "practice";
}
