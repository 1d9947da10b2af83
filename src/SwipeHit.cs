/*
 * Provides the base state machine for a swipe gesture that strikes a ball. updateSwipe fetches the
 * current touches from TouchTracker and passes them to the handler for the current HitState.
 * Subclasses override those empty virtual handlers and move state forward. init must run first to
 * reset state, create screenPoints and set the dpi scale. calculateCurve and closestPointBetween
 * are geometry helpers on screen-space points.
 */
using UnityEngine;
using System.Collections.Generic;

public class SwipeHit
{
    protected const int offsetsLength = 4;
    protected BootsData bootsData;
    public enum HitState
    {
        start,
        backswing,
        track,
        hit,
        miss,
        watch
    }
    protected HitState _state = HitState.start;
    public HitState state
    {
        get { return _state; }
        set 
        { 
            _state = value;
        }
    }
    
    protected struct SwipePoint
    {
        public Vector2 point;
        public float deltaTime;

        public SwipePoint(Vector2 point, float deltaTime)
        {
            this.point = point;
            this.deltaTime = deltaTime;
        }
    }
    protected List<SwipePoint> screenPoints;
    protected Vector2 ballScreen;
    protected Vector2 currentScreen;
    protected float lastDistanceToBall;
    protected float dpi;
    protected float screenResolutionX;
    protected Ball ball;
    
    protected virtual void startState(TouchTrackerTouch[] touches) {}
    protected virtual void trackBackswing(TouchTrackerTouch[] touches) {}
    protected virtual void trackShot(TouchTrackerTouch[] touches) {}
    protected virtual void hitBall(TouchTrackerTouch[] touches) {}
    protected virtual void missBall(TouchTrackerTouch[] touches) {}
    protected virtual void updateBall(TouchTrackerTouch[] touches) {}
    
    public void init(Ball ball)
    {
        state = HitState.start;
        // A large starting value means the first measured distance to the ball is always smaller.
        lastDistanceToBall = 9999999f;
        screenPoints = new List<SwipePoint>();
        // Uses half the reported density, or 96 when Screen.dpi reports 0. Example: 326 gives 163.
        dpi = Screen.dpi == 0 ? 96 : Screen.dpi / 2;
        this.ball = ball;
    }
    
    public void updateSwipe(bool newBall)
    {
        TouchTrackerTouch[] touches = TouchTracker.Touches(newBall);
        if (touches == null) return;
        
        // A second finger restarts the gesture from any state except start.
        if (touches.Length == 2 && state != HitState.start)
        {
            state = HitState.start;
        }
        
        switch (state)
        {
        case HitState.start:
            startState(touches);
            break;
        
        case HitState.backswing:
            trackBackswing(touches);
            break;
        
        case HitState.track:
            trackShot(touches);
            break;
        
        case HitState.hit:
            hitBall(touches);
            break;
        
        case HitState.watch:
            updateBall(touches);
            break;
        
        case HitState.miss:
            missBall(touches);
            break;
        }
    }
    
    /// <summary>
    /// Expects at least one point, with first and last points that differ. Returns the largest
    /// perpendicular deviation from the straight start-to-end line, signed and divided by that
    /// line's length. Example: with start (0,0) and end (100,0), the normal is (0,1), so points
    /// (50,20) and (50,-30) give max 20 and min -30. Since 20 is not greater than 30, the result is
    /// -30/100 = -0.3.
    /// </summary>
    protected float calculateCurve()
    {
        Vector2 start = screenPoints[0].point;
        Vector2 direction = screenPoints[screenPoints.Count-1].point - start;
        direction.Normalize();
        Vector2 normal = new Vector2(-direction.y, direction.x);

        float min = 0;
        float max = 0;
        foreach(SwipePoint swipePoint in screenPoints)
        {
            float offset = Vector2.Dot(normal, swipePoint.point - start);
            if (offset < min) min = offset;
            if (offset > max) max = offset;
        }

        if (max > -min) return max / Vector2.Distance(screenPoints[screenPoints.Count-1].point, start);
        return min / Vector2.Distance(screenPoints[screenPoints.Count-1].point, start);
    }
    
    protected Vector2 closestPointBetween(Vector2 point1, Vector2 point2, Vector2 target)
    {
        // Equal endpoints would make sqrMagnitude zero, so they return early.
        if (point1.Equals(point2)) return point1;
        
        Vector2 segment = point2 - point1;
        Vector2 toTarget = target - point1;
    
        // Projects the target onto the segment and clamps it to the ends. Example: (0,0) to (10,0)
        // with target (4,5) gives t = 40/100 = 0.4 and the point (4,0), while target (-3,2) gives
        // t < 0 and so point1.
        float t = Vector2.Dot(toTarget, segment)/segment.sqrMagnitude;
        
        if (t <= 0) return point1;
        if (t >= 1) return point2;
        
        return point1 + segment * t;
    }
    
    

}
