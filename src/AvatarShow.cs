/*
 * Displays the local player's or another user's avatar as either a built-in sprite from Resources
 * or a remotely loaded image, and dresses it in a shirt tinted with the fan team's colours. The
 * avatar name's length decides the mode: up to 3 characters is a sprite id, more than 10 is passed
 * to fbImage as an image address, and anything in between only logs a warning. For the local
 * player, Start reads the saved avatar and fan team unless setNotPlayer, setHasNoFanTeam or
 * setFanTeam ran first. A click, when allowed, opens avatar selection and flags OnEnable to reload
 * the saved choice.
 */
using UnityEngine;

//  show the avatar sprite or the facebook image (or none at all)

public class AvatarShow : MonoBehaviour 
{
	/// <summary>
	/// Names of length 0 to 3 take the built-in sprite branch of showAvatar.
	/// </summary>
	private const int MAX_ID_LENGTH = 3;
	/// <summary>
	/// Only names of 11 or more characters take the remote image branch, so lengths 4 to 10 match
	/// neither.
	/// </summary>
	private const int MIN_URL_LENGTH = 10;

	public SpriteRenderer fShirt;
	public SpriteRenderer fShirtArms;
	public SpriteRenderer mShirt;
	public SpriteRenderer mShirtArms;
	public SpriteRenderer avatarSprite;
	public SpriteRenderer blankAvatar;
	public SpriteRenderer fbRenderer;
	public bool isFanChallenge = false;
	public bool allowAvatarChange = false;
    
	public HighScoreUserImage fbImage;
	public GameObject avatarType;
	public GameObject facebookType;

	/// <summary>
	/// Colours and pattern come from this team only when hasAvatarTeam holds; otherwise
	/// initTeamSpecifics uses pattern 0 with a red body and black arms.
	/// </summary>
	protected FanTeam avatarTeam = null;
	protected string avatarName = string.Empty;
	protected Button _avatarChangeButton;
	private bool noFanTeam = false;
	/// <summary>
	/// Set by changeAvatar and cleared by OnEnable once the saved avatar has been reloaded.
	/// </summary>
	private bool checkAvatar = false;
	/// <summary>
	/// When false, Start, refreshPlayerAvatar and OnEnable never read the saved settings.
	/// </summary>
	private bool isPlayer = true;
    
    protected bool isMaleShirt
    {
        get 
        {
            // Empty names and "http" names count as male; otherwise any lowercase "m" makes it
            // male, e.g. "m2" is male and "f1" is female.
            if (avatarName.Length == 0 || avatarName.StartsWith ("http")) 
                return true;
             
            return avatarName.IndexOf ("m") != -1;
        }
    }  
    
    public void refreshPlayerAvatar()
    {
        if(isPlayer)
        {
            // initTeamSpecifics reads avatarName through isMaleShirt, so the name is set and shown
            // before the shirt is rebuilt.
            avatarName = SettingsStore.retrieveSetting<string>(SettingsIds.avatarImageSelected);
            showAvatar(avatarName);
            initTeamSpecifics();
        }
    }
    
	private void Start()
	{
        //stop player user having to have their avatar set before loading the profile in editor
        if(avatarName.Length == 0 && isPlayer)
        {
            avatarName = SettingsStore.retrieveSetting<string>(SettingsIds.avatarImageSelected);
        }
        
        // The saved fan team is loaded only if none was supplied through setFanTeam and
        // setHasNoFanTeam was not called.
        if(avatarTeam == null && !noFanTeam && isPlayer)
        {
            avatarTeam = SettingsStore.retrieveFanTeam();
        }
        
        showAvatar(avatarName);
        initTeamSpecifics();

		_avatarChangeButton = GetComponent<Button>();
		if(allowAvatarChange && _avatarChangeButton)
		{
			// Subscribed once here, so each click calls changeAvatar once.
			_avatarChangeButton.click += changeAvatar;
		}
	}

	public void showAvatar(string newAvatarName)
	{
		// The blank placeholder is hidden up front and re-shown only when a branch below needs it.
		if (blankAvatar != null)
			blankAvatar.gameObject.SetActive(false);

		avatarName = newAvatarName;
		if (newAvatarName.Length <= MAX_ID_LENGTH)
		{
			// SimplePlayer
			//  set any sprite (currently only has boys kit)
			avatarSprite.sprite = null;
			if (avatarName.Length > 0)
			{
				// For "m2" with HD this loads "Avatars/HD/m2_hd"; an empty name skips loading and
				// leaves the sprite null.
				Sprite spriteToLoad = Resources.Load ("Avatars/" + (Dimensions.useSD ? "SD" : "HD") + "/" + avatarName + "_" + (Dimensions.useSD ? "sd" : "hd"), typeof(Sprite)) as Sprite;
				if(spriteToLoad == null)
				{
					Debug.LogError("Failed to load avatar sprite '"+avatarName+"'");
					avatarSprite.sprite = null;
				}
				else
				{
					avatarSprite.sprite = spriteToLoad;
				}
			}
			
			avatarType.SetActive(true);
			facebookType.SetActive(false);
			
			// A null sprite, either from an empty name or a failed load, falls back to the blank
			// placeholder.
			if (avatarSprite.sprite == null && blankAvatar != null)
			{
				blankAvatar.gameObject.SetActive(true);
			}
		}
		else if (newAvatarName.Length > MIN_URL_LENGTH)
		{
			//setup for FB
			avatarType.SetActive(false);
			facebookType.SetActive(true);

			if (blankAvatar != null)
			{
				// The placeholder stays visible until onFBImageLoaded hides it.
				blankAvatar.gameObject.SetActive(true);
			}

			//listen for the fb image to be set
			fbImage.onImageLoaded += onFBImageLoaded;
			fbImage.init(newAvatarName);
		}
		else
		{
			// Neither view is switched here, so whatever was shown before stays visible.
			Debug.LogWarning("Couldnt work out if avatar name '" + newAvatarName + "' is a standard avatar or a facebook image");
		}
	}

	public void setFanTeam(FanTeam team)
	{
		// Only stores the team; the shirt changes on the next initTeamSpecifics call.
		avatarTeam = team;
	}

	public void setHasNoFanTeam() {
		noFanTeam = true;
	}

	public void setNotPlayer()
	{
		isPlayer = false;
	}

	protected void initTeamSpecifics()
	{
		int patternIndex = 0;
		if(hasAvatarTeam())
		{
			patternIndex = AvatarManager.instance.getIndexForShirtType(avatarTeam.shirtPattern);
			// An unknown pattern logs an error and falls back to pattern 0 rather than failing.
			if(patternIndex == -1)
			{
				Debug.LogError("Failed to find shirt pattern " + avatarTeam.shirtPattern);
				patternIndex = 0;
			}
		}
		else
		{
			// old behaviour for single player
			patternIndex = 0;
		}

		var mainColour = StickUtil.hexToColor("D90000");
		var arms = Color.black;

		if(hasAvatarTeam())
		{
			// An initialised team replaces both default colours.
			avatarTeam.getContrastingShirtColours(out mainColour, out arms);
		}

		// Exactly one shirt pair is left active: the male pair or the female pair.
		if (isMaleShirt)
		{
			mShirt.sprite = AvatarManager.instance.maleShirtBase;
			mShirtArms.sprite = AvatarManager.instance.getMaleSpriteForIndex(patternIndex);

			mShirt.color = mainColour;
			mShirtArms.color = arms;

			mShirt.gameObject.SetActive(true);
			mShirtArms.gameObject.SetActive(true);

			fShirt.gameObject.SetActive(false);
			fShirtArms.gameObject.SetActive(false);
		}
		else
		{
			fShirt.sprite = AvatarManager.instance.femaleShirtBase;
			fShirtArms.sprite = AvatarManager.instance.getFemaleSpriteForIndex(patternIndex);

			fShirt.color = mainColour;
			fShirtArms.color = arms;

			fShirt.gameObject.SetActive(true);
			fShirtArms.gameObject.SetActive(true);

			mShirt.gameObject.SetActive(false);
			mShirtArms.gameObject.SetActive(false);
		}
	}

	private void changeAvatar()
	{
		checkAvatar = true;
		App.instance.showAvatarSelection(isFanChallenge);
	}

	void OnEnable()
	{
		// Runs on every enable but reloads only after changeAvatar set the flag, so the choice
		// made in avatar selection is picked up when this object is next enabled.
		if(checkAvatar && isPlayer)
		{
			avatarName = SettingsStore.retrieveSetting<string>(SettingsIds.avatarImageSelected);
			showAvatar(avatarName); 
			initTeamSpecifics();
			checkAvatar = false;
		}
	}

	private bool hasAvatarTeam()
	{
		return avatarTeam != null && avatarTeam.isInitialised();
	}

	public void onFBImageLoaded() 
	{
		// Unsubscribing here means each showAvatar subscription fires at most once.
		fbImage.onImageLoaded -= onFBImageLoaded;
		if (blankAvatar != null)
		{
			blankAvatar.gameObject.SetActive(false);
		}
		fbRenderer.gameObject.SetActive(true);

		// The sprite is cut from a 50 by 50 region at the texture's origin, centre pivot, one
		// pixel per unit.
		fbRenderer.sprite = Sprite.Create((Texture2D)fbImage.myTexture,
			new Rect(0,0,50,50),new Vector2(0.5f,0.5f),1);
	}
}
