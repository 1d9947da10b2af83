/*
 * Wraps the Animator on a child object: run plays the run state at 1.2 times speed, and stop
 * restores normal speed and sets the HasToJump parameter. init must run first, because it finds
 * the Animator.
 */
using UnityEngine;

public class SoccerPlayerAnimator : MonoBehaviour
{
    private Animator animator;

    public void init()
    {
        animator = GetComponentInChildren<Animator>();
        animator.Play(AnimationNames.PlayerIdle);
    }

    public void run()
    {
        animator.speed = 1.2f;
        animator.Play(AnimationNames.PlayerRun);
    }

    public void stop()
    {
        animator.speed = 1.0f;
        // Plays no state itself; setting the parameter leaves the next transition to the Animator
        // controller.
        animator.SetBool(AnimationParameters.HasToJump, true);
    }

    class AnimationNames
    {
        public static string PlayerIdle = "Idle_Anim";
        public static string PlayerRun = "Run_Anim";
    }

    class AnimationParameters
    {
        public static string HasToJump = "HasToJump";
    }
}
