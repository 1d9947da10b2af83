/*
 * Holds a fan team's identity and its kit colours as hex strings, and picks readable colours to
 * pair with a kit colour. getContrastingShirtColours returns the two shirt colours, and
 * substitutes a contrast colour when both are the same string. getContrastingColour tries the
 * primary and then the secondary team colour, and falls back to black or white.
 */
using UnityEngine;

public class FanTeam {

    /// <summary>
    /// A candidate counts as contrasting when any one RGB channel differs by more than this.
    /// </summary>
    private const float minColourDiffToCountAsContrasting = 0.4f;

    public int id;

    public string name;

    public string shortName;

    public string shirtPattern;

    public string shirtColour1;

    public string shirtColour2;

    public string shortsColour;

    public string hairColour;

    public string socksColour;

    public string skinColour;

    public string menuSkinColour;

    public string gkShortsColour;

    public string gkSocksColour;

    public string gkShirtColour;

    public string primaryColour;

    public string secondaryColour;

    public bool isInitialised() {
        // A null or empty name marks the team as not loaded.
        return (name != null && name.Length > 0);
    }

    private float getHighestRgbValue(Color c) {
        return Mathf.Max(Mathf.Max(c.r, c.g), c.b);
    }

    public Color getContrastingColour(Color c) {
        string[] coloursToCheckStrings = { primaryColour, secondaryColour };
        foreach (string cString in coloursToCheckStrings) {
            Color contrastColour = StickUtil.hexToColor(cString);
            // E.g. white (1,1,1) against a primary of (0.8,0.8,0.8) differs by at most 0.2, so the
            // secondary colour is tried next.
            if (getMaxColourDiff(c, contrastColour) > minColourDiffToCountAsContrasting) {
                return contrastColour;
            }
        }
        // When neither team colour contrasts, a colour with any channel above 0.5 gets black and
        // others get white; pure red (1,0,0) gets black.
        return (getHighestRgbValue(c) > 0.5f)? Color.black : Color.white;
    }

    private float getMaxColourDiff(Color c1, Color c2) {
        float r = Mathf.Abs(c1.r - c2.r);
        r = Mathf.Max(r, Mathf.Abs(c1.g - c2.g));
        r = Mathf.Max(r, Mathf.Abs(c1.b - c2.b));
        return r;
    }

    public void getContrastingShirtColours(out Color c1, out Color c2) {
        c1 = StickUtil.hexToColor(shirtColour1);

        // The test compares the hex text, not the parsed colours.
        if (shirtColour2 == shirtColour1) {
            c2 = getContrastingColour(c1);
        }
        else {
            c2 = StickUtil.hexToColor(shirtColour2);
        }
    }
}
