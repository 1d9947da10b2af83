/// <summary>
/// Events that move the goalkeeper from one state to another.
/// </summary>
public enum Transition
{
	BallHit,
	PerformCatch,
	PerformDive,
	GoBack,
	AnimationEnded,
	GetUp
}
