/*
 * Builds a Resources path from a shirt pattern code and loads that texture: "hstripe" gives
 * "Kits/Colourable/shirt_def_hor_512". An unrecognised code, including null, logs a warning and
 * uses the sleeves texture.
 */
using System.Linq;
using System.Text;
using UnityEngine;

public static class KitManager {

    public static Texture GetDefenderShirtTextureForCode(string code) {
        StringBuilder sb = new StringBuilder();

        sb.Append("Kits/Colourable/shirt_def_");

        if (code == "vstripe") {
            sb.Append("vert");
        }
        else if (code == "sleeves") {
            sb.Append("arms");
        }
        else if (code == "hstripe") {
            sb.Append("hor");
        }
        else if (code == "plain") {
            sb.Append("plain");
        }
        else {
            Debug.LogWarning("Didn't recognise shirt type '" + code + "', using sleeves");
            sb.Append("arms");
        }

        sb.Append("_512");

        // Resources.Load returns null if nothing is found at the path, and the as cast also yields
        // null for a non-Texture asset.
        return Resources.Load(sb.ToString(), typeof(Texture)) as Texture;
    }
	
}
