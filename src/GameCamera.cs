/*
 * Moves and turns the camera through four timed modes driven from Update: a move to a given pose,
 * a short pan toward the ball, a return to the pose the last move ended on, and a win sequence
 * that ends in a coroutine. Each start method raises a flag and fills shared fields (start and end
 * pose, realLerpPos, timeStep), and Update runs only the first raised flag, in the order move,
 * pan, pan back, win. The move, pan-back and win modes shape their progress with the same
 * ease-in-out curve. startCamera is the only place cachedTransform is assigned, so it must run
 * before startPan or startWinAnimation. A pan ends by starting the pan back itself.
 */
using System;
using UnityEngine;

public class GameCamera : MonoBehaviour
{
    /// <summary>
    /// Invoked once the win move has ended and the camera has been parented under the handler
    /// object, before the orbit coroutine starts.
    /// </summary>
    public Action onWinAnimationEnd;
    /// <summary>
    /// Invoked when a startCamera move reaches its end pose.
    /// </summary>
    public Action onComplete;
    public Action onPanEnd;

    private Transform cachedTransform;
    private Vector3 startPosition;
    private Vector3 endPosition;
    private Quaternion startRotation;
    private Quaternion endRotation;
    /// <summary>
    /// Progress added to realLerpPos per second of frame time.
    /// </summary>
    private float timeStep;
    /// <summary>
    /// Shared 0-to-1 progress of the current timed mode; starting at 1 means no mode is in
    /// progress.
    /// </summary>
    private float realLerpPos = 1.0f;
    private bool isMoving;
    private bool isPanning;
    private bool isPanningBack;
    private bool isWinAnimation;
    private Transform ballTransform;
    /// <summary>
    /// Rotation at the end of the last startCamera move; the pan compares its pitch against it and
    /// the pan back returns to it.
    /// </summary>
    private Quaternion initialRotation;
    /// <summary>
    /// Pan pitch and yaw in degrees, shifted into the -180..180 range before use.
    /// </summary>
    private float currentRotationX;
    private float currentRotationY;
    /// <summary>
    /// Seconds left in the current pan.
    /// </summary>
    private float panTimeCounter;
    /// <summary>
    /// Empty object created at the end of the win move and parented to the player; rotating it
    /// swings the camera around the player.
    /// </summary>
    private GameObject handler;
    private Transform playerTransform;

    // Update is called once per frame
    void Update ()
    {
        // An else-if chain, so even if several flags were set only the highest-priority mode
        // advances each frame.
        if (isMoving)
        {
            updateCamera();
        }
        else if (isPanning)
        {
            updatePan();
        }
        else if (isPanningBack)
        {
            updatePanBack();
        }
        else if (isWinAnimation)
        {
            updateWinAnimation();
        }
    }

    public void startCamera(Vector3 endPosition, Quaternion endRotation)
    {
        // The only place cachedTransform is set; later start methods depend on it.
        cachedTransform = transform;
        isMoving = true;
        realLerpPos = 0.0f;
        startPosition = cachedTransform.position;
        startRotation = cachedTransform.rotation;
        this.endPosition = endPosition;
        this.endRotation = endRotation;
        float distance = (endPosition - startPosition).magnitude;
        // Longer moves get a smaller step but still finish faster per unit distance: 64 units
        // gives log8 = 2, so 0.5 per second and a 2 second move; 8 units gives 1 second. A
        // distance of 1 or less, whose log is 0 or negative, takes the largest step instead, so
        // the move ends on the next frame.
        timeStep = distance > 1.0f ? 1.0f / Mathf.Log(distance, 8.0f) : float.MaxValue;
    }

    public void updateCamera()
    {
        // With timeStep at float.MaxValue, any positive frame time pushes progress to 1 or beyond,
        // so the move finishes at once.
        realLerpPos += Time.deltaTime * timeStep;
        if (realLerpPos >= 1.0f)
        {
            cachedTransform.position = endPosition;
            cachedTransform.rotation = endRotation;
            // Recorded so a later pan and pan back use the pose this move arrived at.
            initialRotation = endRotation;
            isMoving = false;
            if (onComplete != null)
            {
                onComplete();
            }
        }
        else
        {
            // Quadratic ease-in-out: 2t² below the halfway point and 1 - 2(1-t)² above it, both
            // giving 0.5 at t = 0.5; t = 0.25 gives 0.125 and t = 0.75 gives 0.875.
            float tweenValue = realLerpPos;
            if (realLerpPos < 0.5f)
            {
                tweenValue = realLerpPos * 2.0f * (realLerpPos * 2.0f) * 0.5f;
            }
            else
            {
                tweenValue = 1.0f - ((2.0f - realLerpPos * 2.0f) * (2.0f - realLerpPos * 2.0f) * 0.5f);
            }

            // Vector3.Slerp treats the positions as vectors from the world origin, so the camera
            // follows an arc around the origin rather than a straight line.
            cachedTransform.position = Vector3.Slerp(startPosition, endPosition, tweenValue);
            cachedTransform.rotation = Quaternion.Slerp(startRotation, endRotation, tweenValue);
        }
    }

    public void startPan(Transform ballTransform)
    {
        isPanning = true;
        // A pan lasts 0.75 seconds of frame time before turning into a pan back.
        panTimeCounter = 0.75f;
        // eulerAngles reports 0..360, which updatePan shifts into the signed range.
        currentRotationX = cachedTransform.rotation.eulerAngles.x;
        currentRotationY = cachedTransform.rotation.eulerAngles.y;
        this.ballTransform = ballTransform;
    }

    public void startPanBack()
    {
        isPanningBack = true;
        // Turns from wherever the pan left the camera back to the rotation the last move ended on.
        startRotation = cachedTransform.rotation;
        endRotation = initialRotation;

        float iRotX = initialRotation.eulerAngles.x;
        float iRotY = initialRotation.eulerAngles.y;

        if (Mathf.Abs(currentRotationX) > 180.0f)
        {
            currentRotationX -= 360.0f;
        }

        if (Mathf.Abs(iRotX) > 180.0f)
        {
            iRotX -= 360.0f;
        }

        if (Mathf.Abs(currentRotationY) > 180.0f)
        {
            currentRotationY -= 360.0f;
        }

        if (Mathf.Abs(iRotY) > 180.0f)
        {
            iRotY -= 360.0f;
        }

        realLerpPos = 0.0f;
        // 1.5 per second of progress makes the return take about 0.67 seconds.
        timeStep = 1.5f;
    }

    void updatePan()
    {
        // The pitch and yaw toward the ball come from the direction's y-z and x-z projections,
        // each compared against (0,1).
        Vector3 toBallDirection = (ballTransform.position - cachedTransform.position).normalized;
        float angleX = StickMath.signedAngle(new Vector2(0.0f, 1.0f), new Vector2(toBallDirection.y, toBallDirection.z));
        float angleY = StickMath.signedAngle(new Vector2(0.0f, 1.0f), new Vector2(toBallDirection.x, toBallDirection.z));

        // Shifts values above 180 down by 360, so 350 becomes -10 and easing toward the target
        // angle goes the short way.
        if (Mathf.Abs(currentRotationX) > 180.0f)
        {
            currentRotationX -= 360.0f;
        }

        if (Mathf.Abs(currentRotationY) > 180.0f)
        {
            currentRotationY -= 360.0f;
        }

        // Pitch follows the ball only while it stays within 10 degrees of the starting pitch; once
        // it drifts further it stays fixed for the rest of the pan, while yaw keeps following.
        if (Mathf.Abs(currentRotationX - initialRotation.eulerAngles.x) < 10.0f)
        {
            // Closes a deltaTime fraction of the remaining gap each frame, about 1/60 of it at 60
            // fps, so the turn slows as it nears the target.
            currentRotationX += (angleX - currentRotationX) * Time.deltaTime;
   
        }
        currentRotationY += (angleY - currentRotationY) * Time.deltaTime;
        cachedTransform.rotation = Quaternion.Euler(-currentRotationX, currentRotationY, 0);

        panTimeCounter -= Time.deltaTime;

        if (panTimeCounter < 0.0f)
        {
            // The flag is cleared before startPanBack so the next Update runs the pan back instead
            // of the pan.
            isPanning = false;
            startPanBack();
        }
    }

    void updatePanBack()
    {
        realLerpPos += Time.deltaTime * timeStep;
        if (realLerpPos >= 1.0f)
        {
            cachedTransform.rotation = endRotation;
            // The pan back fires no callback when it ends.
            isPanningBack = false;
        }
        else
        {
            float tweenValue = realLerpPos;

            if (realLerpPos < 0.5f)
            {
                tweenValue = realLerpPos * 2.0f * (realLerpPos * 2.0f) * 0.5f;
            }
            else
            {
                tweenValue = 1.0f - ((2.0f - realLerpPos * 2.0f) * (2.0f - realLerpPos * 2.0f) * 0.5f);
            }

            cachedTransform.rotation = Quaternion.Slerp(startRotation, endRotation, tweenValue);
        }
    }

    public void startWinAnimation(Transform playerTransform)
    {
        isWinAnimation = true;
        this.playerTransform = playerTransform;
        startPosition = cachedTransform.position;
        // The end point is 1.5 units up and 7.5 units toward world -z from the current position,
        // and the identity end rotation leaves the camera level and facing world +z.
        endPosition = cachedTransform.position + Vector3.up * 1.5f + Vector3.back * 7.5f;
        startRotation = cachedTransform.rotation;
        endRotation = Quaternion.identity;
        realLerpPos = 0.0f;
        // 0.75 per second makes the move take about 1.33 seconds.
        timeStep = 0.75f;
    }

    void updateWinAnimation()
    {
        realLerpPos += Time.deltaTime * timeStep;
        if (realLerpPos >= 1.0f)
        {
            cachedTransform.position = endPosition;
            cachedTransform.rotation = endRotation;
            isWinAnimation = false;
            // The handler sits at the player's origin; setting the camera's parent keeps its world
            // pose, so later handler rotations orbit the camera around the player.
            handler = new GameObject("GameCameraHandler");
            handler.transform.parent = playerTransform;
            handler.transform.localPosition = Vector3.zero;
            cachedTransform.parent = handler.transform;
            if (onWinAnimationEnd != null)
            {
                onWinAnimationEnd();
            }

            StartCoroutine(rotateCameraCoroutine());
        }
        else
        {
            float tweenValue = realLerpPos;

            if (realLerpPos < 0.5f)
            {
                tweenValue = realLerpPos * 2.0f * (realLerpPos * 2.0f) * 0.5f;
            }
            else
            {
                tweenValue = 1.0f - ((2.0f - realLerpPos * 2.0f) * (2.0f - realLerpPos * 2.0f) * 0.5f);
            }

            cachedTransform.position = Vector3.Slerp(startPosition, endPosition, tweenValue);
            cachedTransform.rotation = Quaternion.Slerp(startRotation, endRotation, tweenValue);
        }
    }

    System.Collections.IEnumerator rotateCameraCoroutine()
    {
        // A starting yaw above 180 is set to 180, which already fails the loop test, so the orbit
        // is skipped.
        float currentY = handler.transform.rotation.eulerAngles.y;

        if (currentY > 180.0f)
        {
            currentY = 180.0f;
        }

        // Each pass turns the handler by -45 × fixedDeltaTime degrees about the up axis
        // (Vector2.up converts to (0,1,0)), about 45 degrees per second; from yaw 0 it stops at a
        // magnitude of 60 after about 1.33 seconds.
        while (Mathf.Abs(currentY) < 60.0f)
        {
            handler.transform.Rotate(Vector2.up, -45.0f * Time.fixedDeltaTime);
            currentY = handler.transform.rotation.eulerAngles.y;

            // A negative turn wraps eulerAngles to values such as 359, which become -1 here so the
            // magnitude test still works.
            if (currentY > 180.0f)
            {
                currentY -= 360.0f;
            }

            // WaitForSeconds uses scaled time and always waits at least one frame.
            yield return new WaitForSeconds(Time.fixedDeltaTime);
        }

        // Second phase, about one second of frame time: the camera backs away along its forward
        // axis at 5 units per second while turning to face the player.
        float time = 1.0f;

        while (time > 0.0f)
        {
            // Both points are flattened to y = 0 so LookRotation keeps the camera level.
            Vector3 toPlayerDirection = new Vector3(playerTransform.position.x, 0.0f, playerTransform.position.z) -
                                        new Vector3(cachedTransform.position.x, 0.0f, cachedTransform.position.z);
            cachedTransform.position -= (cachedTransform.forward * 5.0f) * Time.fixedDeltaTime;
            cachedTransform.rotation = Quaternion.LookRotation(toPlayerDirection);
            time -= Time.deltaTime;
            yield return new WaitForSeconds(Time.fixedDeltaTime);
        }
    }
}
