using UnityEngine;

//This script controls the appearance of the (static) player
//doing the achievement pose animation
public class MenuPlayer : MonoBehaviour
{
	PlayerBuilder playerConfigurer;
	Animator animator;
	
	/// <summary>
	/// Builds the player as a defender in the team's kit and holds it in the named pose; poseName
	/// should be one of PoseNames.
	/// </summary>
	public void init(TeamConfig teamConfig, string poseName, bool colorShirt)
	{
		playerConfigurer = GetComponent<PlayerBuilder>();
		
		playerConfigurer.createDefender(teamConfig, colorShirt);
		
		animator = GetComponent<Animator>();
		animator.Play(poseName);
	}
	
	public class PoseNames
	{
		public static string LossPose = "LossPose";
		public static string HoldBallPose = "HoldBallPose";
		public static string DominationPose = "DominationPose";
		public static string WinPose = "WinPose";
	}
}
