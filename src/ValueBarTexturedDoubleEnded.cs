/*
 * Drives two fill bars that grow from opposite ends: the left bar is placed at negative x and the
 * right at positive x. setTargetValues clamps the targets and gives each side its own speed so
 * that both arrive on the same frame. Update steps each bar toward its target and can play a
 * one-off animation at the point between them when a side arrives. init sets both the targets and
 * the bars to the starting values, so nothing moves after it.
 */
using UnityEngine;

public class ValueBarTexturedDoubleEnded : MonoBehaviour {

    public TextMesh title;

    public SpriteRenderer fillBarLeft;
    public SpriteRenderer fillBarRight;
    public SpriteRenderer background;

    public Transform finishedMovingAnimTransform;

    /// <summary>
    /// Set only by setTargetValues.
    /// </summary>
    private float updateSpeedLeft;
    private float updateSpeedRight;

    /// <summary>
    /// Marks a side that Update did not move this frame; it lies outside 0 to 1, so it can never
    /// equal a target.
    /// </summary>
    private static readonly float sBogus = 999;

    // Target values for left and right bars
    private float targetValueLeft;
    private float targetValueRight;
    public float startingValueLeft;
    public float startingValueRight;

    private bool playAnimAtFinish;
    private Animation finishedMovingAnim;

    public float barWidth = 315;

    public float updateSpeed = 0.01f;

    /// <summary>
    /// The exact comparison works because Update snaps each bar onto its target.
    /// </summary>
    public bool isMoving()
    {
            return (fillBarLeft.transform.localScale.x != targetValueLeft
                || fillBarRight.transform.localScale.x != targetValueRight);
    }

    public void Awake()
    {
        finishedMovingAnim = gameObject.GetComponent<Animation>();
    }

    public void init(string title) {
        if(this.title != null) {
            this.title.text = title;
        }
        this.targetValueLeft = startingValueLeft;
        this.targetValueRight = startingValueRight;
        this.setValues(startingValueLeft, startingValueRight);
    }

    private void setLeftValue(float valueLeft)
    {
        setBarValue(fillBarLeft.gameObject, valueLeft, false);
    }

    private void setRightValue(float valueRight)
    {
        setBarValue(fillBarRight.gameObject, valueRight, true);
    }

    /// <summary>
    /// With barWidth 315 and a value of 0.4, the offset is 0.3 × 315 = 94.5, so the left bar goes
    /// to -94.5 and the right bar to +94.5.
    /// </summary>
    private void setBarValue(GameObject bar, float value, bool isOnRight)
    {
        bar.transform.localScale = new Vector3(value, bar.transform.localScale.y, bar.transform.localScale.z);

        float newPosition = ((1 - value)/2) * barWidth;
        if(!isOnRight)
        {
            newPosition *= -1;
        }
        bar.transform.localPosition = new Vector3(newPosition,
                                                  bar.transform.localPosition.y,
                                                  bar.transform.localPosition.z);
    }

    public void setValues(float valueLeft, float valueRight) {

        setLeftValue(clampTo0_1(valueLeft));

        setRightValue(clampTo0_1(valueRight));
    }

    /// <summary>
    /// For example, a left side moving 0 to 0.6 (a difference of 0.6) and a right side moving 0.5
    /// to 0.2 (0.3), with updateSpeed 0.01, give a right speed of 0.005, so both take 60 frames.
    /// When both differences are zero, the left speed becomes 0/0 (NaN), but neither bar differs
    /// from its target, so Update does not use it.
    /// </summary>
    public void setTargetValues(float valueLeft, float valueRight, bool playAnim = false) {
        playAnimAtFinish = playAnim;
        targetValueLeft = clampTo0_1(valueLeft);
        targetValueRight = clampTo0_1(valueRight);

        float diffLeft = Mathf.Abs(targetValueLeft - fillBarLeft.transform.localScale.x);
        float diffRight = Mathf.Abs(targetValueRight - fillBarRight.transform.localScale.x);

        updateSpeedLeft = updateSpeed;
        updateSpeedRight = updateSpeed;
        if (diffLeft > diffRight) {
            updateSpeedRight *= (diffRight / diffLeft);
        }
        else {
            updateSpeedLeft *= (diffLeft / diffRight);
        }
    }
	
    private float clampTo0_1(float f) {
        return Mathf.Clamp(f, 0, 1);
    }

    /// <summary>
    /// Each side starts the frame at the sentinel and only gets a real value if it had not yet
    /// reached its target.
    /// </summary>
    public void Update() {

        float newLeftValue = sBogus;
        float newRightValue = sBogus;

        // Check left bar
        float currentLeftValue = fillBarLeft.transform.localScale.x;
        if (currentLeftValue != targetValueLeft) {
            newLeftValue = currentLeftValue;

            float checkValue = targetValueLeft - currentLeftValue;
            if (Mathf.Abs(checkValue) <= updateSpeedLeft) {
                newLeftValue = targetValueLeft;
            } else if (checkValue > 0) {
                newLeftValue = currentLeftValue + updateSpeedLeft;
            } else {
                newLeftValue = currentLeftValue - updateSpeedLeft;
            }
            if(newLeftValue != sBogus)
            {
                setLeftValue(newLeftValue);
            }
        }

        // Check right bar
        float currentRightValue = fillBarRight.transform.localScale.x;
        if(currentRightValue != targetValueRight) {
            newRightValue = currentRightValue;

            float checkValue = targetValueRight - currentRightValue;
            if(Mathf.Abs(checkValue) <= updateSpeedRight) {
                newRightValue = this.targetValueRight;
            } else if(checkValue > 0) {
                newRightValue = currentRightValue + this.updateSpeedRight;
            } else {
                newRightValue = this.fillBarRight.transform.localScale.x - this.updateSpeedRight;
            }

            if(newRightValue != sBogus)
            {
                setRightValue(newRightValue);
            }
        }

        // playAnimAtFinish is cleared once the animation plays, so it plays at most once per
        // setTargetValues(..., true) call.
        if(playAnimAtFinish
            && finishedMovingAnim != null
            && finishedMovingAnim.clip != null
            && finishedMovingAnimTransform != null)
        {
            // if either side has just reached its target,
            // move and play the anim
            if(newLeftValue == targetValueLeft
                || newRightValue == targetValueRight)
            {
                // x pos of split between left and right points.
                float leftToRightDiff = fillBarRight.transform.localPosition.x - fillBarLeft.transform.localPosition.x;

                // must move along this with ratio of the values, i.e. the line where they join;
                // a side that did not move this frame is read from its bar.
                float valueDifferenceInPoints = fillBarLeft.transform.localPosition.x + (leftToRightDiff * (fillBarLeft.transform.localScale.x/(fillBarRight.transform.localScale.x + fillBarLeft.transform.localScale.x)));

                // For example, with the left bar at x = -94.5 and scale 0.4, and the right bar at
                // x = 126 and scale 0.2, the point is -94.5 + 220.5 × (0.4 / 0.6) = 52.5.
                finishedMovingAnimTransform.localPosition = new Vector3(
                    valueDifferenceInPoints,
                    finishedMovingAnimTransform.localPosition.y,
                    finishedMovingAnimTransform.localPosition.z);

                // The clip plays at three times speed and is rewound so it always starts from the
                // beginning.
                finishedMovingAnim[finishedMovingAnim.clip.name].speed = 3;
                finishedMovingAnim.Rewind();
                finishedMovingAnim.Play();
                playAnimAtFinish = false;
            }
        }
    }
}
