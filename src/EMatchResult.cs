/// <summary>
/// Result of the last fan challenge match; NONE when no match result is waiting.
/// </summary>
public enum EMatchResult
{
	NONE,
	WIN,
	LOSS,
	DRAW
}
