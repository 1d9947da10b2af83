using System.Linq;
using UnityEngine;
using Xunit;

[Collection(GameWorld.Collection)]
public class SwipeTests
{
    readonly BootsData boots;
    Ball lastBall;
    BallHitInfo hit;

    public SwipeTests()
    {
        GameWorld.Open();
        Match match = GameWorld.TimeAttack();
        boots = match.matchConfig.bootsData = BootsStore.retrieveBootById("boots_05");
        GameWorld.Play(match);
        MessageBus.instance.BallHit += h => hit = h;
    }

    /// <summary>Swipes 8 steps of (dx, dy) pixels up through the next ball as it rolls past the middle
    /// of the screen, passing it at the given distance; the shot it gives, if any.</summary>
    BallHitInfo Swipe(float dx, float dy, float aside = 0, float startAbove = 0)
    {
        Ball ball = null;
        for (int i = 0; i < 600 && (ball == null || ball == lastBall); i++) { Engine.Frame(); ball = Object.FindObjectOfType<Ball>(); }
        lastBall = ball;
        Vector3 before, now = Camera.main.WorldToScreenPoint(ball.transform.position);
        for (int i = 0; i < 200 && Mathf.Abs(now.x - Screen.width / 2) > 80; i++) { before = now; Engine.Frame(); now = Camera.main.WorldToScreenPoint(ball.transform.position); }
        before = now;
        Engine.Frame();
        now = Camera.main.WorldToScreenPoint(ball.transform.position);
        float x = now.x + (now.x - before.x) * 3 - dx * 2 + aside;
        hit = null;
        Input.Swipe(new Vector2(x, now.y - dy + startAbove), new Vector2(x + 8 * dx, now.y + 7 * dy + startAbove), 0.16f);
        GameWorld.Run(0.4f);
        return hit;
    }

    /// <summary>Sideways part of the shot, across the camera's view.</summary>
    static float Across(BallHitInfo shot) { return Vector3.Dot(shot.hitDirection, Camera.main.transform.right); }

    /// <summary>Speed of the swipe's last step in screen heights a second, as a phone scales it, kept
    /// between the slowest and fastest kick, times the boots' power.</summary>
    float Power(float step) { return Mathf.Clamp(step / Screen.height / Time.fixedDeltaTime * 0.75f * ConfigurationParameters.swipeSpeedFactor,
        ConfigurationParameters.swipeMinSpeed, ConfigurationParameters.swipeMaxSpeed) * boots.power; }

    // The kick's power comes from the speed of the swipe's last step, within bounds, times the
    // boots' power; its direction follows the swipe across the view, and it rises at the boots' loft.
    [Fact]
    public void PowerAndDirectionComeFromTheSwipe()
    {
        foreach (float step in new[] { 5f, 20f, 60f })
        {
            BallHitInfo shot = Swipe(0, step);
            Assert.Equal(Power(step), shot.hitPower, 2);
            Assert.InRange(Across(shot), -0.05f, 0.05f);
            Assert.Equal(Mathf.Sin(boots.loft), shot.hitDirection.y, 3);
        }
        BallHitInfo right = Swipe(15, 30), left = Swipe(-15, 30);
        Assert.True(Across(right) > 0.1f);
        Assert.True(Across(left) < -0.1f);
        Assert.Equal(Power(Mathf.Sqrt(15 * 15 + 30 * 30)), left.hitPower, 2);
        Assert.Empty(Engine.Errors);
    }

    // A swipe that starts above the ball, or passes well beside it, kicks nothing.
    [Fact]
    public void SwipesThatMissTheBallKickNothing()
    {
        Assert.Null(Swipe(0, 30, 0, 200));
        Assert.Null(Swipe(0, 30, 250));
        Assert.NotNull(Swipe(0, 30));
        Assert.Empty(Engine.Errors);
    }
}
