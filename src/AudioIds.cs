/// <summary>
/// Sounds, in the order AudioManager.init fills its clips; each value is an index into that list.
/// </summary>
public enum AudioIds
{
	BallBounce,
	ButtonPress,
	CrowdBackground,
	CrowdBoo,
	CrowdGoal,
	CrowdGoal2,
	CrowdNearMiss,
	CrowdSpecial,
	Dominated,
	Heartbeat,
	BallHitPost,
	BallHitNet,
	BallKick,
	BallAirSwing,
	BallPass,
	BallHitDefender,
	RefWhistle,
	/// <summary>
	/// The match controllers' name for the same whistle.
	/// </summary>
	RefereeWhistle = RefWhistle
}
