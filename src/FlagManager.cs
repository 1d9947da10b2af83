/*
 * Loads flag sprites from Resources on demand and caches them in a two-level dictionary keyed by
 * size and then by country id, so repeated requests reuse one sprite. One instance lives across
 * scene loads: Awake keeps the first instance and destroys any later copy. setFlagSprite fills
 * empty renderers through getFlagSprite, and Clear or ClearAll drop entries once flags are no
 * longer needed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FlagManager : MonoBehaviour
{
	private static readonly bool DEBUG_FLAGMANAGER = false;

    private static FlagManager _instance;
    private Dictionary<EFlagSize, Dictionary<string, Sprite>>flagSpriteDB =
		new Dictionary<EFlagSize, Dictionary<string, Sprite>> ();
	public bool suspendLoading;

    public void Awake()
    {
        if (_instance != null)
        {
            Debug.LogError("Second FlagManager... destroying");
            Destroy(gameObject);
        }
        else
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    /// <summary>
    /// Returns null until some Awake has run, because there is no scene lookup here, unlike the
    /// other managers.
    /// </summary>
    public static FlagManager instance
    {
        get
        {
            return _instance;
        } 
    }

    public void OnDestroy()
    {
        if (this == _instance)
        {
            _instance = null;
        }
    }

    public void setFlagSprite(SpriteRenderer flagRenderer, EFlagSize esize, string countryId) 
    {
		// A renderer that already has a sprite is left untouched, so this only fills in flags and
		// never replaces one.
		if ( flagRenderer.sprite == null )
		{
			flagRenderer.sprite = getFlagSprite (esize, countryId);
			if (DEBUG_FLAGMANAGER) { Debug.Log ("FlagManager has set sprite for flag '" + countryId + "'"); }
		}
    }

    
    private Sprite getFlagSprite(EFlagSize esize, string countryID)
    {
		Sprite flagSprite = null;
		if ( ! flagSpriteDB.ContainsKey (esize) )
		{
			flagSpriteDB.Add (esize, new Dictionary<string, Sprite>());
		}
		if ( ! flagSpriteDB[esize].ContainsKey(countryID) )
		{
			// Example: size Large and id "FR" give the path "Flags/Large/FR".
			string spriteFileName = "Flags/"+esize.ToString()+"/"+countryID;
			flagSprite = Resources.Load(spriteFileName, typeof(Sprite)) as Sprite;
			if ( flagSprite == null )
			{
				Debug.LogError("FlagManager failed to load flag sprite resource '"+spriteFileName+"'");
			}
			// A failed load is cached as null too, so later requests for the same flag return null
			// without retrying or logging again.
			flagSpriteDB[esize].Add(countryID, flagSprite);
		}

		flagSprite = flagSpriteDB[esize][countryID];
		return flagSprite;
    }

	public void Clear (EFlagSize esize, string countryId)
	{
		// Do not clear player's own flag
		if ( countryId == SettingsStore.retrieveSetting<string>(SettingsIds.country) )
		{
			if ( DEBUG_FLAGMANAGER ) { Debug.Log ("FlagManager not clearing own flag '"+countryId+"' ("+esize+")"); }
		}
		// Only clear loaded flag assets
		else if ( flagSpriteDB.ContainsKey(esize) && flagSpriteDB[esize].ContainsKey(countryId) )
		{
			Sprite clearMe = flagSpriteDB [esize] [countryId];
			flagSpriteDB [esize].Remove (countryId);
			// The entry is removed before unloading, so a later request reloads the sprite from
			// Resources.
			Resources.UnloadAsset(clearMe);
			if (DEBUG_FLAGMANAGER) { Debug.Log ("FlagManager clearing "+esize+" flag for '" + countryId + "' (" + esize + ")"); }
		}
	}
	
	public void ClearAll ()
	{
		// Empties every size table, including the player's own flag. Unlike Clear, it makes no
		// UnloadAsset calls.
		foreach(KeyValuePair<EFlagSize,Dictionary<string,Sprite>> flagDB in flagSpriteDB)
		{
			flagDB.Value.Clear();
		}
		if (DEBUG_FLAGMANAGER) { Debug.Log ("FlagManager has cleared all Flags"); }
	}

    public enum EFlagSize
    {
        Large = 0,
        Small = 1
    }
}
