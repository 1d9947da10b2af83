using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[Collection(GameWorld.Collection)]
public class KeeperTests
{
    readonly GoalKeeper keeper;
    readonly GoalKeeperStateMachine machine;
    Ball lastBall;
    int saves;

    public KeeperTests()
    {
        GameWorld.Open();
        GameWorld.Play(GameWorld.TimeAttack());
        keeper = Object.FindObjectOfType<GoalKeeper>();
        machine = (GoalKeeperStateMachine)typeof(GoalKeeper).GetField("stateMachine", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(keeper);
        MessageBus.instance.BallSaved += () => saves++;
    }

    /// <summary>Kicks the next ball from 5 m in front of the keeper's spot to reach a point beside it
    /// (along his own right) and height after the flight time, as a swipe's kick does; the states he
    /// goes through in the seconds that follow.</summary>
    StateID[] Shoot(float aside, float height, float flight, float seconds)
    {
        Ball ball = null;
        for (int i = 0; i < 600 && (ball == null || ball == lastBall); i++) { Engine.Frame(); ball = Object.FindObjectOfType<Ball>(); }
        lastBall = ball;
        Engine.Frame();
        Vector3 spot = machine.initialPosition, from = spot - keeper.transform.forward * 5 + Vector3.up * 0.11f;
        Vector3 velocity = (spot + keeper.transform.right * aside + Vector3.up * height - from) / flight - Physics.gravity * flight / 2;
        ball.transform.position = from;
        ball.addForceAndTorque(velocity.normalized, Vector3.zero, velocity.magnitude);
        ball.shoot();
        MessageBus.instance.dispatchBallHit(new BallHitInfo { ball = ball, hitPosition = from, hitDirection = velocity.normalized, hitPower = velocity.magnitude });
        var states = new List<StateID> { machine.currentStateID };
        for (float t = 0; t < seconds; t += Engine.FrameTime)
        {
            Engine.Frame();
            if (states.Last() != machine.currentStateID) states.Add(machine.currentStateID);
        }
        return states.ToArray();
    }

    // A shot at the keeper is caught, and saved unless it comes above his reach; one wide of him
    // only makes him react and go back. He ends on his spot each time.
    [Fact]
    public void CatchesAtHimAndLetsWideShotsGo()
    {
        Assert.Equal(new[] { StateID.React, StateID.Catch, StateID.StandUp }, Shoot(0, 1f, 0.5f, 2));
        Assert.Equal(1, saves);
        Assert.Equal(new[] { StateID.React, StateID.Catch, StateID.StandUp }, Shoot(0, 2f, 1f, 2));
        Assert.Equal(new[] { StateID.React, StateID.StandUp }, Shoot(7, 1f, 0.5f, 2));
        Assert.Equal(1, saves);
        Assert.Equal(machine.initialPosition, keeper.transform.position);
        Assert.Empty(Engine.Errors);
    }

    // A shot in reach beside him is a dive; he lies down, then gets up and goes back to his spot.
    [Fact]
    public void DivesForShotsInReachThenGetsUp()
    {
        Assert.Equal(new[] { StateID.React, StateID.Dive, StateID.LieDown, StateID.StandUp }, Shoot(-2.5f, 1f, 0.5f, 4));
        GameWorld.Run(2);
        Assert.Equal(machine.initialPosition, keeper.transform.position);
        Assert.Empty(Engine.Errors);
    }

    // Once the get-up time is over he starts standing up once, waiting on one animation end.
    [Fact]
    public void StartsStandingUpOnceAfterLyingDown()
    {
        Shoot(-2.5f, 1f, 0.5f, 0);
        for (int i = 0; i < 300 && machine.currentStateID != StateID.LieDown; i++) Engine.Frame();
        GameWorld.Run(ConfigurationParameters.gkGetUpTime + 0.4f);
        Assert.Equal(StateID.LieDown, machine.currentStateID);
        Assert.Single(keeper.animator.onAnimationEnd.GetInvocationList());
    }
}
