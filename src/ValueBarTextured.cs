/*
 * Fills a sprite bar from its left end. setValue places the fill at once. addValue and init set a
 * target, and Update moves the fill toward that target by updateSpeed each frame. The fill's x
 * scale is used as the current value, so the target is always clamped to the range 0 to 1.
 */
using UnityEngine;

public class ValueBarTextured : MonoBehaviour {

    public TextMesh title;

    public SpriteRenderer fillBar;
    public SpriteRenderer background;

    private float targetValue;
    public float barWidth = 315;

    public float updateSpeed = 0.01f;

    private float clampTo0_1(float f) {
        return Mathf.Clamp(f, 0, 1);
    }

    public void init(string title, float value) {
        this.title.text = title;
        this.targetValue = value;
        this.setValue(targetValue);
    }

    public void setValue(float value) {
        value = clampTo0_1(value);
        fillBar.transform.localScale = new Vector3(value, fillBar.transform.localScale.y, fillBar.transform.localScale.z);

        // For example, with barWidth 315 and a value of 0.6, the fill moves to (0.4 / 2) × 315 ×
        // -1 = -63, which shifts it left by half of the removed width.
        float newPosition = ((1 - value)/2) * barWidth * -1;
        fillBar.transform.localPosition = new Vector3(newPosition, fillBar.transform.localPosition.y, fillBar.transform.localPosition.z);

    }

    public void addValue(float value) {
        this.targetValue = clampTo0_1(this.targetValue + value);
    }

    /// <summary>
    /// The step is per frame, not per second: at 0.01 a full sweep takes 100 frames. Snapping to
    /// the target once within one step makes the exact comparison stop.
    /// </summary>
    public void Update() {
        float currentValue = fillBar.transform.localScale.x;
        if(currentValue != this.targetValue) {
            float newValue = currentValue;
            float checkValue = this.targetValue - currentValue;
            if(Mathf.Abs(checkValue) <= this.updateSpeed) {
                newValue = this.targetValue;
            } else if(checkValue > 0) {
                newValue = currentValue + this.updateSpeed;
            } else {
                newValue = currentValue - this.updateSpeed;
            }
            this.setValue(newValue);
        }
    }
}
