/*
 * Thin wrapper over the Animator on the same object, playing states by name from AnimationNames.
 * init must run first, because it fetches the Animator and AnimationHandler that every other
 * member uses. Pausing sets the playback speed to 0 and resuming sets it back to 1. onAnimationEnd
 * reads and writes the AnimationHandler's animationEnd field directly.
 */
using System;
using UnityEngine;

public class GoalKeeperAnimator : MonoBehaviour
{
    private Animator animator;
    private AnimationHandler animationHandler;

    public void init()
    {
        animator = GetComponent<Animator>();
        // The keeper starts in the idle state.
        animator.Play(AnimationNames.GoalKeeperIdle);
        animationHandler = GetComponent<AnimationHandler>();
    }

    public void pause(bool isPause)
    {
        if (isPause)
        {
            // Speed 0 freezes the current state in place without leaving it.
            animator.speed = 0.0f;
        }
        else
        {
            // Resuming always sets speed 1, whatever speed was set before the pause.
            animator.speed = 1.0f;
        }
    }

    public void idle()
    {
        animator.Play(AnimationNames.GoalKeeperIdle);
    }

    public void standUp()
    {
        animator.Play(AnimationNames.GoalKeeperStandUp);
    }

    public void step()
    {
        animator.Play(AnimationNames.GoalKeeperStepJump);
    }

    public void lowCatch()
    {
        animator.Play(AnimationNames.GoalKeeperLowCatch);
    }

    public void midCatch()
    {
        animator.Play(AnimationNames.GoalKeeperMidCatch);
    }

    public void highCatch()
    {
        animator.Play(AnimationNames.GoalKeeperHighCatch);
    }

    public void lowDive()
    {
        animator.Play(AnimationNames.GoalKeeperLowDive);
    }

    public void midDive()
    {
        animator.Play(AnimationNames.GoalKeeperMidDive);
    }

    public void highDive()
    {
        animator.Play(AnimationNames.GoalKeeperHighDive);
    }

    /// <summary>
    /// Assigning here replaces any delegate already stored on the AnimationHandler instead of
    /// adding to it.
    /// </summary>
    public Action<string> onAnimationEnd
    {
        get { return animationHandler.animationEnd; }
        set { animationHandler.animationEnd = value; }
    }

    /// <summary>
    /// Animator.Play looks up states by these names, so they must match the state names in the
    /// Animator controller.
    /// </summary>
    public class AnimationNames
    {
        public static string GoalKeeperIdle = "Idle_Anim";
        public static string GoalKeeperStepJump = "StepJump_Anim";
        public static string GoalKeeperStandUp = "StandUp_Anim";
        public static string GoalKeeperHighCatch = "HighCatch_Anim";
        public static string GoalKeeperMidCatch = "MidCatch_Anim";
        public static string GoalKeeperLowCatch = "LowCatch_Anim";
        public static string GoalKeeperHighDive = "HighDive_Anim";
        public static string GoalKeeperMidDive = "MidDive_Anim";
        public static string GoalKeeperLowDive = "LowDive_Anim";
    }
}
