/*
 * Applies a team's look to the player materials. It loads hair, skin and shirt textures from
 * Resources by name and sets kit colours from hex strings. Because it writes to the Material
 * objects themselves, every renderer using them changes, and later calls overwrite earlier ones.
 */
using UnityEngine;

public class PlayerBuilder : MonoBehaviour {
    
    public Material hairMaterial;
    public Material skinMaterial;
    public Material shirtMaterial;
    public Material socksMaterial;
    public Material shortsMaterial;

    /// <summary>
    /// Tints the shirt with _Color and never sets _Raw, _TintColor or _ColorDetailOut, so any
    /// values left by createDefender stay on a shared shirt material.
    /// </summary>
    public void createGoalKeeper(TeamConfig teamConfig) {
        Texture hairTexture = Resources.Load("Hairs/" + teamConfig.hair, typeof(Texture)) as Texture;
        Texture skinTexture = Resources.Load("Skins/" + teamConfig.skin, typeof(Texture)) as Texture;
        Texture shirtTexture = Resources.Load("Kits/" + teamConfig.goalKeeperShirt, typeof(Texture)) as Texture;

        hairMaterial.SetTexture("_MainTex", hairTexture);
        skinMaterial.SetTexture("_MainTex", skinTexture);
        shirtMaterial.SetTexture("_MainTex", shirtTexture);
        
        shirtMaterial.SetColor("_Color", StickUtil.hexToColor(teamConfig.goalKeeperShirtColour));
        socksMaterial.SetColor("_Color", StickUtil.hexToColor(teamConfig.goalKeeperSocksColour));
        shortsMaterial.SetColor("_Color", StickUtil.hexToColor(teamConfig.goalKeeperShortsColour));
    }

    /// <summary>
    /// Lets the team's own colourShirt flag choose between a tinted shirt and a raw one.
    /// </summary>
    public void createDefender(TeamConfig teamConfig) {
        createDefender(teamConfig, teamConfig.colourShirt);
    }

    public void createDefender(TeamConfig teamConfig, bool colorShirt) {
        Texture hairTexture = Resources.Load("Hairs/" + teamConfig.hair, typeof(Texture)) as Texture;
        Texture skinTexture = Resources.Load("Skins/" + teamConfig.skin, typeof(Texture)) as Texture;
        Texture shirtTexture = null;

        // A coloured shirt takes its texture from KitManager by code and is tinted with the team's
        // main and second colours, with _Raw at 0. Otherwise the texture is loaded from Kits/ and
        // _Raw is 1.
        if(colorShirt)
        {
            shirtTexture = KitManager.GetDefenderShirtTextureForCode(teamConfig.defenderShirt);
            shirtMaterial.SetColor("_TintColor", StickUtil.hexToColor(teamConfig.mainColour));
            shirtMaterial.SetColor("_ColorDetailOut", StickUtil.hexToColor(teamConfig.shirtColour2));
            shirtMaterial.SetFloat("_Raw", 0.0f);
        }
        else
        {
            shirtTexture = Resources.Load("Kits/" + teamConfig.defenderShirt, typeof(Texture)) as Texture;
            shirtMaterial.SetFloat("_Raw", 1.0f);
        }
        
        hairMaterial.SetTexture("_MainTex", hairTexture);
        skinMaterial.SetTexture("_MainTex", skinTexture);
        shirtMaterial.SetTexture("_MainTex", shirtTexture);
        
        socksMaterial.SetColor("_Color", StickUtil.hexToColor(teamConfig.defenderSocksColour));
        shortsMaterial.SetColor("_Color", StickUtil.hexToColor(teamConfig.defenderShortsColour));
    }
}
