/// <summary>
/// The goalkeeper's states; NoState means a transition leads nowhere.
/// </summary>
public enum StateID
{
	NoState,
	StandUp,
	React,
	Catch,
	Dive,
	LieDown
}
