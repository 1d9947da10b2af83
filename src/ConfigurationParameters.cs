/// <summary>
/// Tuning values of the shot, the goalkeeper and the ball deliveries.
/// </summary>
public class ConfigurationParameters
{
	/// <summary>
	/// Swipe speed, in screen heights per second (x0.75 on a phone), is multiplied by this and held
	/// between the two values below; times the boots' power it is the ball's speed in units per
	/// second. A third of the screen height in 0.15 seconds gives 26, which with boots of power 1
	/// carries the ball 20 units to the goal about 2 units high; a slower swipe drops shorter.
	/// </summary>
	public static float swipeSpeedFactor = 16f;
	public static float swipeMinSpeed = 10f;
	public static float swipeMaxSpeed = 26f;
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
