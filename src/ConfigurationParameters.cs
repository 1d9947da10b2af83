/// <summary>
/// Tuning values of the shot, the goalkeeper and the ball deliveries.
/// </summary>
public class ConfigurationParameters
{
	/// <summary>
	/// Swipe speed, in screen heights per second (x0.75 on a phone), is multiplied by this and held
	/// between the two values below; times the boots' power it is the ball's speed in units per
	/// second. At the cap, 30, boots of power 1 lift the ball over the 2.44 bar 20 units away; a
	/// slightly softer swipe meets the bar, an ordinary one scores and a slower one drops shorter.
	/// </summary>
	public static float swipeSpeedFactor = 16f;
	public static float swipeMinSpeed = 10f;
	public static float swipeMaxSpeed = 30f;
	/// <summary>
	/// Degrees the spin axis tilts per unit of swipe curve.
	/// </summary>
	public static float fullTorqueRotationAngle = 30f;
	/// <summary>
	/// Seconds after a shot during which the curve acts; the finger steers it while more than 0.5
	/// seconds remain.
	/// </summary>
	public static float curveTime = 1.5f;
	/// <summary>
	/// Height below which the keeper's hands reach the ball; the crossbar is at 2.44.
	/// </summary>
	public static float gkHeight = 2.2f;
	/// <summary>
	/// Seconds the keeper lies on the ground after a dive.
	/// </summary>
	public static float gkGetUpTime = 1f;
	/// <summary>
	/// Seconds from a shot or a miss to the next ball.
	/// </summary>
	public static float timeBetweenDeliveries = 2.5f;
}
