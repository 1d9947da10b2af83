/*
 * Goalkeeper component: init finds the animator, creates the state machine, subscribes to pause
 * and ball-hit messages and builds the keeper model. Update advances the state machine each frame
 * unless the game is paused. init must run before the first Update, because stateMachine stays
 * null until then. A ball hit records the ball and a react flag before triggering the transition.
 */
using UnityEngine;

public class GoalKeeper : MonoBehaviour
{
    public Transform goalKeeperModel;

    private GoalKeeperStateMachine stateMachine;
    private GoalKeeperAnimator _animator;
    private Ball _ball;
    private PlayerBuilder playerBuilder;
    private bool isPaused;

    private void Update()
    {
        if (!isPaused)
        {
            stateMachine.update();
        }
    }

    public void init(Transform cameraTransform, TeamConfig teamConfig)
    {
        _animator = GetComponentInChildren<GoalKeeperAnimator>();
        _animator.init();
        stateMachine = new GoalKeeperStateMachine(this, animator, transform);
        setReady();
        MessageBus.instance.GamePaused += gamePaused;
        MessageBus.instance.BallHit += ballHit;
        playerBuilder = GetComponent<PlayerBuilder>();
        playerBuilder.createGoalKeeper(teamConfig);
    }

    public void setGKPosition(Vector3 cameraPosition, Vector3 position)
    {
        // If the keeper is standing up or reacting when it is repositioned, its animation snaps
        // back to idle before the state machine moves it.
        if (stateMachine.currentStateID == StateID.StandUp || 
            stateMachine.currentStateID == StateID.React)
        {
            _animator.idle();
        }

        stateMachine.setGKPosition(cameraPosition, position);
    }

    public void setReady()
    {
    }

    //Message Callbacks
    void gamePaused(bool isPause)
    {
        isPaused = isPause;
        _animator.pause(isPause);
    }

    private void ballHit(BallHitInfo ballHitInfo)
    {
        // The flag and ball are set before the transition so that code run by the transition can
        // already read them through the ball property.
        stateMachine.hasToReact = true;
        _ball = ballHitInfo.ball;
        stateMachine.performTransition(Transition.BallHit);
    }

    public GoalKeeperAnimator animator
    {
        get { return _animator; }
    }

    public Ball ball
    {
        get { return _ball; }
    }
}
