/// <summary>
/// How the player is signing in.
/// </summary>
public enum LoginMode
{
	Anonymous,
	GameCenter,
	GooglePlus,
	Facebook
}
