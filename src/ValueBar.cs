/*
 * Draws a horizontal bar cut to a fraction of its current width, keeping its left edge in place,
 * and colours it with a vertex gradient. init takes the quad's current scale and position as the
 * full bar, so each further call shrinks it from where it was left.
 */
using UnityEngine;

public class ValueBar : MonoBehaviour {
    public Color mainColour = new Color(0.57f, 0.83f, 0.19f);
    public Color secondaryColour = new Color(0.01f, 0.6f, 0.13f);

    public TextMesh title;

    public Transform quad;

    public void init(string title, float value) {

        var mesh = quad.GetComponent<MeshFilter>().mesh;
        mesh.colors = vertexColours(mainColour, secondaryColour, value);

        float unscaledWidth = quad.localScale.x;
        float oldXPos = quad.position.x;
        // For example, a width of 2 and a value of 0.25 give a scale of 0.5 and move the centre
        // left by 0.75, so the left edge stays at oldXPos - 1.
        float newXPos = oldXPos - (((1 - value) * 0.5f) * unscaledWidth);
        this.title.text = title;
        quad.localScale = new Vector3(unscaledWidth * value, quad.localScale.y, quad.localScale.z);
        quad.position = new Vector3(newXPos, quad.position.y, quad.position.z);
    }

    Color[] vertexColours(Color color1, Color color2, float value) {
        var colours = new Color[4];
        // Two corners keep color1 and two take a blend; a value of 0.5 makes the blend the
        // midpoint of the two colours.
        var valueColor = ((1 - value) * color1) + (value * color2);
        colours[0] = color1;
        colours[1] = valueColor;
        colours[2] = valueColor;
        colours[3] = color1;
        return colours;
    }
}
