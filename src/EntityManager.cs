/*
 * Creates HUD screens, overlays and list items from prefabs stored under Resources, and returns
 * the script component of each new object. Every method builds a path from a folder, an SD or HD
 * subfolder chosen by Dimensions.useSD, and a prefab name. It then instantiates the loaded prefab
 * and calls GetComponent for the matching type. Each call loads and creates a fresh copy, and the
 * new object is neither parented nor positioned here, so the caller decides where it goes and when
 * it is destroyed.
 */
using UnityEngine;

public class EntityManager : MonoBehaviour {
	private static EntityManager _instance;
	public static EntityManager instance {
		get {
			// Found by scene object name on first access. No Awake sets it, so an object named
			// "EntityManager" must exist when instance is first read.
			if (_instance == null) {
				_instance = GameObject.Find ("EntityManager").GetComponent<EntityManager>();
			}
			return _instance;
		}
	}
	public PostMatchBootSuggestOverlay instantiateBootSuggestOverlay () {
		// Example: with Dimensions.useSD true, the path is
		// "Prefabs/Hud/SD/PostMatchBootSuggestOverlay". The asset must sit at that path inside a
		// Resources folder, and it must carry the requested component, or GetComponent returns
		// null.
		GameObject overlay = Instantiate(Resources.Load<GameObject> ("Prefabs/Hud/" + (Dimensions.useSD ? "SD" : "HD") + "/PostMatchBootSuggestOverlay")) as GameObject;
		PostMatchBootSuggestOverlay overlayScript = overlay.GetComponent<PostMatchBootSuggestOverlay>();
		return overlayScript;
	}
	
	public PostMatchUpsellOverlay instantiatePostMatchUpsellOverlay () {
		// Same pattern as above; both resolution variants of the prefab must exist, because useSD
		// picks between them at each call.
		GameObject overlay = Instantiate(Resources.Load<GameObject> ("Prefabs/Hud/" + (Dimensions.useSD ? "SD" : "HD") + "/PostMatchUpsellOverlay")) as GameObject;
		PostMatchUpsellOverlay overlayScript = overlay.GetComponent<PostMatchUpsellOverlay>();
		return overlayScript;
	}

	public WorldDomHUD instantiateWorldDomHUD() {
        // With useSD false, this loads "Prefabs/Hud/HD/WorldDomHUD".
        GameObject hudObject = Instantiate(Resources.Load<GameObject>("Prefabs/Hud/" + (Dimensions.useSD ? "SD" : "HD") + "/WorldDomHUD")) as GameObject;
		WorldDomHUD hudScript = hudObject.GetComponent<WorldDomHUD>();
		return hudScript;
	}

	public WorldDomPauseOverlay instantiateWorldDomPauseOverlay() {
        // The pause overlay is created new on every call, so calling again before the old one is
        // destroyed leaves two in the scene.
        GameObject overlayObject = Instantiate(Resources.Load<GameObject>("Prefabs/Hud/" + (Dimensions.useSD ? "SD" : "HD") + "/WorldDomPauseOverlay")) as GameObject;
		WorldDomPauseOverlay overlayScript = overlayObject.GetComponent<WorldDomPauseOverlay>();
		return overlayScript;
	}
	
	public FanChallengePauseOverlay instantiateFanChallengePauseOverlay() {
        // The fan challenge pause overlay follows the same SD or HD path rule as the world
        // domination one.
        GameObject overlayObject = Instantiate(Resources.Load<GameObject>("Prefabs/Hud/" + (Dimensions.useSD ? "SD" : "HD") + "/FanChallengePauseOverlay")) as GameObject;
		FanChallengePauseOverlay overlayScript = overlayObject.GetComponent<FanChallengePauseOverlay>();
		return overlayScript;
	}	

	public WorldDomHalfTimeOverlay instantiateWorldDomHalfTimeOverlay() {
        // The half-time overlay uses the same prefab and component name, WorldDomHalfTimeOverlay.
        GameObject overlayObject = Instantiate(Resources.Load<GameObject>("Prefabs/Hud/" + (Dimensions.useSD ? "SD" : "HD") + "/WorldDomHalfTimeOverlay")) as GameObject;
		WorldDomHalfTimeOverlay overlayScript = overlayObject.GetComponent<WorldDomHalfTimeOverlay>();
		return overlayScript;
	}
	
	public WorldDomEndGameOverlay instantiateWorldDomEndGameOverlay() {
        // The loaded prefab is named WorldDomFullTimeOverlay, while the returned component is
        // WorldDomEndGameOverlay. Renaming either one must keep this pairing.
        GameObject overlayObject = Instantiate(Resources.Load<GameObject>("Prefabs/Hud/" + (Dimensions.useSD ? "SD" : "HD") + "/WorldDomFullTimeOverlay")) as GameObject;
		WorldDomEndGameOverlay overlayScript = overlayObject.GetComponent<WorldDomEndGameOverlay>();
		return overlayScript;
	}
	
	public WorldDomDrawOverlay instantiateWorldDomTieOverlay() {
        // The method is called Tie, but both the prefab and the component are named
        // WorldDomDrawOverlay.
        GameObject overlayObject = Instantiate(Resources.Load<GameObject>("Prefabs/Hud/" + (Dimensions.useSD ? "SD" : "HD") + "/WorldDomDrawOverlay")) as GameObject;
		WorldDomDrawOverlay overlayScript = overlayObject.GetComponent<WorldDomDrawOverlay>();
		return overlayScript;
	}
	
	public WorldDomPostMatchOverlay instantiateWorldDomPostMatchOverlay() {
        // Loads the WorldDomPostMatchOverlay prefab under the same Hud path rule.
        GameObject overlayObject = Instantiate(Resources.Load<GameObject>("Prefabs/Hud/" + (Dimensions.useSD ? "SD" : "HD") + "/WorldDomPostMatchOverlay")) as GameObject;
		WorldDomPostMatchOverlay overlayScript = overlayObject.GetComponent<WorldDomPostMatchOverlay>();
		return overlayScript;
	}
		
	public FanChallengeEndGameOverlay instantiateFanChallengeEndGameOverlay() {
        // The FanChallengeFullTimeOverlay prefab supplies the FanChallengeEndGameOverlay
        // component.
        GameObject overlayObject = Instantiate(Resources.Load<GameObject>("Prefabs/Hud/" + (Dimensions.useSD ? "SD" : "HD") + "/FanChallengeFullTimeOverlay")) as GameObject;
		FanChallengeEndGameOverlay overlayScript = overlayObject.GetComponent<FanChallengeEndGameOverlay>();
		return overlayScript;
	}
	
	public FanChallengePostMatchOverlay instantiateFanChallengePostMatchOverlay() {
        // The prefab and component share the name FanChallengePostMatchOverlay.
        GameObject overlayObject = Instantiate(Resources.Load<GameObject>("Prefabs/Hud/" + (Dimensions.useSD ? "SD" : "HD") + "/FanChallengePostMatchOverlay")) as GameObject;
		FanChallengePostMatchOverlay overlayScript = overlayObject.GetComponent<FanChallengePostMatchOverlay>();
		return overlayScript;
	}

	public AllStarHUD instantiateAllStarHUD() {
        // The AllStarHUD component comes from the prefab named TimeAttackHUD.
        GameObject hudObject = Instantiate(Resources.Load<GameObject>("Prefabs/Hud/" + (Dimensions.useSD ? "SD" : "HD") + "/TimeAttackHUD")) as GameObject;
		AllStarHUD hudScript = hudObject.GetComponent<AllStarHUD>();
		return hudScript;
	}

	public AllStarCountDownOverlay instantiateAllStarCountDownOverlay() {
        // The prefab and component share the name AllStarCountDownOverlay.
        GameObject overlayObject = Instantiate(Resources.Load<GameObject>("Prefabs/Hud/" + (Dimensions.useSD ? "SD" : "HD") + "/AllStarCountDownOverlay")) as GameObject;
		AllStarCountDownOverlay overlayScript = overlayObject.GetComponent<AllStarCountDownOverlay>();
		return overlayScript;
	}
	
	public AllStarPauseOverlay instantiateAllStarPauseOverlay() {
        // The prefab and component share the name AllStarPauseOverlay.
        GameObject overlayObject = Instantiate(Resources.Load<GameObject>("Prefabs/Hud/" + (Dimensions.useSD ? "SD" : "HD") + "/AllStarPauseOverlay")) as GameObject;
		AllStarPauseOverlay overlayScript = overlayObject.GetComponent<AllStarPauseOverlay>();
		return overlayScript;
	}
	
	public AllStarEndGameOverlay instantiateAllStarEndGameOverlay() {
        // The AllStarEndGameOverlay component comes from the prefab named
        // TimeAttackOutOfTimeOverlay.
        GameObject overlayObject = Instantiate(Resources.Load<GameObject>("Prefabs/Hud/" + (Dimensions.useSD ? "SD" : "HD") + "/TimeAttackOutOfTimeOverlay")) as GameObject;
		AllStarEndGameOverlay overlayScript = overlayObject.GetComponent<AllStarEndGameOverlay>();
		return overlayScript;
	}
	
	public AllStarDoubleOrNothingOverlay instantiateAllStarDoubleOrNothingOverlay() {
        // The AllStarDoubleOrNothingOverlay component comes from the prefab named
        // TimeAttackDoubleOrNothingOverlay.
        GameObject overlayObject = Instantiate(Resources.Load<GameObject>("Prefabs/Hud/" + (Dimensions.useSD ? "SD" : "HD") + "/TimeAttackDoubleOrNothingOverlay")) as GameObject;
		AllStarDoubleOrNothingOverlay overlayScript = overlayObject.GetComponent<AllStarDoubleOrNothingOverlay>();
		return overlayScript;
	}
	
	public TimeAttackNewBestOverlay instantiateTimeAttackNewBestOverlay() {
        // The prefab and component share the name TimeAttackNewBestOverlay.
        GameObject overlayObject = Instantiate(Resources.Load<GameObject>("Prefabs/Hud/" + (Dimensions.useSD ? "SD" : "HD") + "/TimeAttackNewBestOverlay")) as GameObject;
		TimeAttackNewBestOverlay overlayScript = overlayObject.GetComponent<TimeAttackNewBestOverlay>();
		return overlayScript;
	}
	
	public AllStarPostMatchOverlay instantiateAllStarPostMatchOverlay() {
        // The AllStarPostMatchOverlay component comes from the prefab named
        // TimeAttackPostMatchOverlay.
        GameObject overlayObject = Instantiate(Resources.Load<GameObject>("Prefabs/Hud/" + (Dimensions.useSD ? "SD" : "HD") + "/TimeAttackPostMatchOverlay")) as GameObject;
		AllStarPostMatchOverlay overlayScript = overlayObject.GetComponent<AllStarPostMatchOverlay>();
		return overlayScript;
	}

    public WarningYesNoOverlay instantiateWarningOverlay()
    {
        // Loads from Prefabs/Items rather than Prefabs/Hud, as the friends list items and
        // WarningOkOverlay also do.
        GameObject overlayObject = Instantiate(Resources.Load<GameObject>("Prefabs/Items/" + (Dimensions.useSD ? "SD" : "HD") + "/WarningYesNoOverlay")) as GameObject;
        WarningYesNoOverlay overlayScript = overlayObject.GetComponent<WarningYesNoOverlay>();
        return overlayScript;
    }
    
    public WorldDomUpsellOverlay instantiateWorldDomUpsellOverlay() {
        // The prefab and component share the name WorldDomUpsellOverlay.
        GameObject overlayObject = Instantiate(Resources.Load<GameObject>("Prefabs/Hud/" + (Dimensions.useSD ? "SD" : "HD") + "/WorldDomUpsellOverlay")) as GameObject;
        WorldDomUpsellOverlay overlayScript = overlayObject.GetComponent<WorldDomUpsellOverlay>();
        return overlayScript;
    }

	public TimeAttackUpsellOverlay instantiateTimeAttackUpsellOverlay() {
        // The prefab and component share the name TimeAttackUpsellOverlay.
        GameObject overlayObject = Instantiate(Resources.Load<GameObject>("Prefabs/Hud/" + (Dimensions.useSD ? "SD" : "HD") + "/TimeAttackUpsellOverlay")) as GameObject;
        TimeAttackUpsellOverlay overlayScript = overlayObject.GetComponent<TimeAttackUpsellOverlay>();
        return overlayScript;
    }

	public HowToPlayOverlay instantiateHowToPlayOverlay() {
        // The prefab and component share the name HowToPlayOverlay.
        GameObject overlayObject = Instantiate(Resources.Load<GameObject>("Prefabs/Hud/" + (Dimensions.useSD ? "SD" : "HD") + "/HowToPlayOverlay")) as GameObject;
        HowToPlayOverlay overlayScript = overlayObject.GetComponent<HowToPlayOverlay>();
        return overlayScript;
    }

    public WorldDomFriendListItem instantiateWorldDomFriendListItem() {
        // Each call makes one row, so a list of N friends takes N calls. The prefab name has
        // "Friends" in the plural, while the component type does not.
        GameObject overlayObject = Instantiate(Resources.Load<GameObject>("Prefabs/Items/" + (Dimensions.useSD ? "SD" : "HD") + "/WorldDomFriendsListItem")) as GameObject;
        WorldDomFriendListItem overlayScript = overlayObject.GetComponent<WorldDomFriendListItem>();
        return overlayScript;
    }

    public TimeAttackFriendListItem instantiateTimeAttackFriendListItem() {
        // Works like the world domination row, using the TimeAttackFriendsListItem prefab.
        GameObject overlayObject = Instantiate(Resources.Load<GameObject>("Prefabs/Items/" + (Dimensions.useSD ? "SD" : "HD") + "/TimeAttackFriendsListItem")) as GameObject;
        TimeAttackFriendListItem overlayScript = overlayObject.GetComponent<TimeAttackFriendListItem>();
        return overlayScript;
    }

	public WarningOkOverlay instantiateWarningOkOverlay() {
		// Loads from the Items folder, like the yes/no warning.
		GameObject overlayObject = Instantiate(Resources.Load<GameObject>("Prefabs/Items/" + (Dimensions.useSD ? "SD" : "HD") + "/WarningOkOverlay")) as GameObject;
		WarningOkOverlay overlayScript = overlayObject.GetComponent<WarningOkOverlay>();
		return overlayScript;
	}
}
