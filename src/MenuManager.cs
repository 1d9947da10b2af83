/*
 * Builds the game's menu screens, overlays, tiles and list items by loading prefabs from Resources
 * and cloning them into the scene, all through one lazily created shared MenuManager. Every
 * instantiate method builds its path the same way: a "Prefabs/Menus/" or "Prefabs/Items/" folder,
 * then "SD" or "HD" chosen from Dimensions.useSD at the moment of the call, then the prefab name.
 * Most methods return a component of the clone, and a few return the bare GameObject. The class
 * keeps no state besides the static instance, so the factories can be called in any order; only
 * getTransitionOverlay looks at the scene before creating anything.
 */
using UnityEngine;
using System;


public class MenuManager
{
	/// <summary>
	/// Static backing field for the instance property; it stays null until the first read of
	/// instance and goes back to null after DestroyInstance.
	/// </summary>
	private static MenuManager _instance;
    public MenuManager()
    {
    }

	// Singleton
	public static MenuManager instance
	{
		get
		{
			// Lazy creation: the first read builds the manager and later reads reuse it. No lock
			// is taken, so the check and the assignment are not atomic.
			if (_instance == null)
			{
				_instance = new MenuManager();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Clears only the static reference and destroys no scene objects that earlier calls created.
	/// The next read of instance builds a new manager, which behaves the same because the class
	/// keeps no per-instance data.
	/// </summary>
	public static void DestroyInstance()
	{
		_instance = null;
	}

	/// <summary>
	/// Typical factory: with Dimensions.useSD true the path is
	/// "Prefabs/Menus/SD/IxroBexSplashMenu", and with it false it is
	/// "Prefabs/Menus/HD/IxroBexSplashMenu". Resources.Load fetches the prefab asset, Instantiate
	/// clones it into the scene, and GetComponent returns the named component, which is null if the
	/// prefab lacks it. Every call makes a new clone; nothing is cached or reused.
	/// </summary>
	public IxroBexSplashMenu instantiateIxroBexSplashMenu()
	{
		return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Menus/" + (Dimensions.useSD ? "SD" : "HD") + "/IxroBexSplashMenu")) as GameObject).GetComponent<IxroBexSplashMenu>();
	}

	/// <summary>
	/// Returns the cloned GameObject itself rather than a component, so the caller picks which
	/// components to read from it.
	/// </summary>
	public GameObject instantiateBackgroundMenu()
	{
		return UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Menus/" + (Dimensions.useSD ? "SD" : "HD") + "/BackgroundMenu")) as GameObject;
	}

	/// <summary>
	/// Reuses a TransitionOverlay already in the scene when one is there, and creates one only when
	/// none is usable.
	/// </summary>
	public TransitionOverlay getTransitionOverlay()
	{
		TransitionOverlay transitionOverlay = null;

		// GameObject.Find matches by exact name and returns only an active object, so an inactive
		// overlay or one still named with a suffix such as "(Clone)" is not found here.
		GameObject transitionOverlayObj = GameObject.Find("TransitionOverlay");
		if(transitionOverlayObj != null)
		{
			transitionOverlay = transitionOverlayObj.GetComponent<TransitionOverlay>();
			// An object named "TransitionOverlay" that has no TransitionOverlay component cannot
			// serve, so it is destroyed before a replacement is built. Unity's Destroy takes
			// effect at the end of the frame, so that object still exists for the rest of this
			// frame.
			if(transitionOverlay == null)
			{
				UnityEngine.Object.Destroy(transitionOverlayObj);
			}
		}

		// Reached both when the lookup found nothing and when it found an object without the
		// component, so either way the caller gets a freshly cloned overlay.
		if(transitionOverlay == null)
		{
			transitionOverlay = instantiateTransitionOverlay();
		}

		return transitionOverlay;
	}

	/// <summary>
	/// Private, so outside code gets an overlay only through getTransitionOverlay, which tries the
	/// scene first. The clone keeps the name Instantiate gives it; it is not renamed here.
	/// </summary>
	private TransitionOverlay instantiateTransitionOverlay()
	{
        return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Menus/" + (Dimensions.useSD ? "SD" : "HD") + "/TransitionOverlay")) as GameObject).GetComponent<TransitionOverlay>();
	}

	/// <summary>
	/// Loads a different prefab from TransitionOverlay and never checks the scene first, so each
	/// call adds another SplashTransitionOverlay clone.
	/// </summary>
	public SplashTransitionOverlay instantiateSplashTransitionOverlay()
	{
		return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Menus/" + (Dimensions.useSD ? "SD" : "HD") + "/SplashTransitionOverlay")) as GameObject).GetComponent<SplashTransitionOverlay>();
	}

	public MainMenu instantiateMainMenu()
	{
		// Keeps the GameObject in a local, unlike the one-line factories, so it can be renamed
		// before the component is taken.
		GameObject mainMenuGO = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Menus/" + (Dimensions.useSD ? "SD" : "HD") + "/MainMenu")) as GameObject;
		// Instantiate names the copy after the prefab with "(Clone)" added; setting it back to
		// "MainMenu" lets name lookups such as GameObject.Find("MainMenu") match it.
		mainMenuGO.name = "MainMenu";

		return mainMenuGO.GetComponent<MainMenu>();
	}
	
	public ParameterMenu instantiateParameterMenu()
	{
		return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Menus/" + (Dimensions.useSD ? "SD" : "HD") + "/ParameterMenu")) as GameObject).GetComponent<ParameterMenu>();
	}
	
	public WorldDomMenu instantiateWorldDomMenu()
	{
		return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Menus/" + (Dimensions.useSD ? "SD" : "HD") + "/WorldDomMenu")) as GameObject).GetComponent<WorldDomMenu>();
	}
	
	public WorldDomPreMatchMenu instantiateWorldDomPreMatchMenu()
	{
		return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Menus/" + (Dimensions.useSD ? "SD" : "HD") + "/WorldDomPreMatchMenu")) as GameObject).GetComponent<WorldDomPreMatchMenu>();
	}

    /// <summary>
    /// Loads the "TimeAttackPreMatchMenu" prefab and returns its TimeAttackPreMatchMenu component,
    /// whatever the method name says.
    /// </summary>
    public TimeAttackPreMatchMenu instantiateAllStarPreMatchMenu()
    {
        return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Menus/" + (Dimensions.useSD ? "SD" : "HD") + "/TimeAttackPreMatchMenu")) as GameObject).GetComponent<TimeAttackPreMatchMenu>();
    }

	public WorldDomRankingMenu instantiateWorldDomRankingMenu()
	{
		return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Menus/" + (Dimensions.useSD ? "SD" : "HD") + "/WorldDomRankingMenu")) as GameObject).GetComponent<WorldDomRankingMenu>();
	}
	
	public WorldDomRankingMenuThisWeek instantiateWorldDomRankingMenuThisWeek()
	{
		return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Menus/" + (Dimensions.useSD ? "SD" : "HD") + "/WorldDomRankingMenuThisWeek")) as GameObject).GetComponent<WorldDomRankingMenuThisWeek>();
	}
	
	public WorldDomRankingMenuLastWeek instantiateWorldDomRankingMenuLastWeek()
	{
		return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Menus/" + (Dimensions.useSD ? "SD" : "HD") + "/WorldDomRankingMenuLastWeek")) as GameObject).GetComponent<WorldDomRankingMenuLastWeek>();
	}
	
	public WorldDomRankingMenuAllTime instantiateWorldDomRankingMenuAllTime()
	{
		return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Menus/" + (Dimensions.useSD ? "SD" : "HD") + "/WorldDomRankingMenuAllTime")) as GameObject).GetComponent<WorldDomRankingMenuAllTime>();
	}

	/// <summary>
	/// Takes its prefab from the "Prefabs/Items/" folder, not "Prefabs/Menus/", for example
	/// "Prefabs/Items/HD/HighScoreList" when useSD is false.
	/// </summary>
	public HighScoreList instantiateHighScoreList()
	{
		return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Items/" + (Dimensions.useSD ? "SD" : "HD") + "/HighScoreList")) as GameObject).GetComponent<HighScoreList>();
	}

	public FriendsMenu instantiateFriendsMenu()
	{
		return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Menus/" + (Dimensions.useSD ? "SD" : "HD") + "/FriendsMenu")) as GameObject).GetComponent<FriendsMenu>();
	}
	
	public GarteNoMenu instantiateGarteNoMenu()
	{
		return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Menus/" + (Dimensions.useSD ? "SD" : "HD") + "/GarteNoMenu")) as GameObject).GetComponent<GarteNoMenu>();
	}
	
	/// <summary>
	/// Loads the "TimeAttackScoresMenu" prefab, so the prefab name and the method name differ.
	/// </summary>
	public TimeAttackScoresMenu instantiateTimeAttackMenu()
	{
        return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Menus/" + (Dimensions.useSD ? "SD" : "HD") + "/TimeAttackScoresMenu")) as GameObject).GetComponent<TimeAttackScoresMenu>();
    }

	/// <summary>
	/// This and the next two methods load three different prefabs (Next, Locked, Dominated) but
	/// return the same WorldDomTile type, so callers tell the tile states apart by which method
	/// they called.
	/// </summary>
	public WorldDomTile instantiateWorldDomTileNext()
	{
		return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Items/" + (Dimensions.useSD ? "SD" : "HD") + "/WorldDomItemNext")) as GameObject).GetComponent<WorldDomTile>();
	}
	
	public WorldDomTile instantiateWorldDomTileLocked()
	{
		return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Items/" + (Dimensions.useSD ? "SD" : "HD") + "/WorldDomItemLocked")) as GameObject).GetComponent<WorldDomTile>();
	}
	
	public WorldDomTile instantiateWorldDomTileDominated()
	{
		return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Items/" + (Dimensions.useSD ? "SD" : "HD") + "/WorldDomItemDominated")) as GameObject).GetComponent<WorldDomTile>();
	}

	/// <summary>
	/// The trophy prefab exposes its own WorldDomTrophyTile component, unlike the three tile
	/// methods above.
	/// </summary>
	public WorldDomTrophyTile instantiateWorldDomTileTrophy()
	{
		return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Items/" + (Dimensions.useSD ? "SD" : "HD") + "/WorldDomItemTrophy")) as GameObject).GetComponent<WorldDomTrophyTile>();
	}

	public SelectTeamMenu instantiateSelectTeamMenu()
	{
		return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Menus/" + (Dimensions.useSD ? "SD" : "HD") + "/SelectTeamMenu")) as GameObject).GetComponent<SelectTeamMenu>();
	}

    public FanChallengeSelectFanTeamMenu instantiateSelectFanTeamMenu()
    {
        return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Menus/" + (Dimensions.useSD ? "SD" : "HD") + "/FanChallengeSelectFanTeamMenu")) as GameObject).GetComponent<FanChallengeSelectFanTeamMenu>();
    }

	public FanChallengeFixtureMenu instantiateSelectFanFixtureMenu()
	{
		return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Menus/" + (Dimensions.useSD ? "SD" : "HD") + "/FanChallengeFixtureMenu")) as GameObject).GetComponent<FanChallengeFixtureMenu>();
	}

    public FanChallengePreMatchMenu instantiateFanChallengePreMatchMenu()
    {
        return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Menus/" + (Dimensions.useSD ? "SD" : "HD") + "/FanChallengePreMatchMenu")) as GameObject).GetComponent<FanChallengePreMatchMenu>();
    }

    public FanChallengeFanRankMenu instantiateFanChallengeFanRankMenu()
    {
        return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Menus/" + (Dimensions.useSD ? "SD" : "HD") + "/FanChallengeFanRankMenu")) as GameObject).GetComponent<FanChallengeFanRankMenu>();
    }

    public FanChallengeLeagueTablesMenu instantiateFanChallengeLeagueTablesMenu()
    {
        return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Menus/" + (Dimensions.useSD ? "SD" : "HD") + "/FanChallengeLeagueTablesMenu")) as GameObject).GetComponent<FanChallengeLeagueTablesMenu>();
    }

	public BootRoomMenu instantiateBootRoomMenu()
	{
		return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Menus/" + (Dimensions.useSD ? "SD" : "HD") + "/BootRoomMenu")) as GameObject).GetComponent<BootRoomMenu>();
	}

	public MerchandiseMenu instantiateMerchandiseMenu()
	{
		return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Menus/" + (Dimensions.useSD ? "SD" : "HD") + "/MerchandiseMenu")) as GameObject).GetComponent<MerchandiseMenu>();
	}

	public SelectAvatarMenu instantiateSelectAvatarMenu()
	{
		return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Menus/" + (Dimensions.useSD ? "SD" : "HD") + "/SelectAvatarMenu")) as GameObject).GetComponent<SelectAvatarMenu>();
	}

	public UpdateRequiredMenu instantiateUpdateRequiredMenu()
	{
		return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Menus/" + (Dimensions.useSD ? "SD" : "HD") + "/UpdateRequiredMenu")) as GameObject).GetComponent<UpdateRequiredMenu>();
	}

    public LoginMenu instantiateLoginMenu()
    {
        return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Menus/" + (Dimensions.useSD ? "SD" : "HD") + "/LoginMenu")) as GameObject).GetComponent<LoginMenu>();
    }

    public SignInMenu instantiateSignInMenu()
    {
        return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Menus/" + (Dimensions.useSD ? "SD" : "HD") + "/SignInMenu")) as GameObject).GetComponent<SignInMenu>();
    }

    public CreateAccountMenu instantiateCreateAccountMenu()
    {
        return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Menus/" + (Dimensions.useSD ? "SD" : "HD") + "/CreateAccountMenu")) as GameObject).GetComponent<CreateAccountMenu>();
    }

    public ResetPasswordMenu instantiateResetPasswordMenu()
    {
        return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Menus/" + (Dimensions.useSD ? "SD" : "HD") + "/ResetPasswordMenu")) as GameObject).GetComponent<ResetPasswordMenu>();
    }

    public EmailSentMenu instantiateEmailSentMenu()
    {
        return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Menus/" + (Dimensions.useSD ? "SD" : "HD") + "/EmailSentMenu")) as GameObject).GetComponent<EmailSentMenu>();
    }

	/// <summary>
	/// Each StickFootball item method clones its own prefab and returns the shared
	/// StickFootballItem type.
	/// </summary>
	public StickFootballItem instantiateStickFootballWorldDomItem()
	{
		return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Items/" + (Dimensions.useSD ? "SD" : "HD") + "/StickFootballWorldDomItem")) as GameObject).GetComponent<StickFootballItem>();
	}

	public StickFootballItem instantiateStickFootballAllStarItem()
	{
		return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Items/" + (Dimensions.useSD ? "SD" : "HD") + "/StickFootballAllStarItem")) as GameObject).GetComponent<StickFootballItem>();
	}

    public MainMenuFanChallengeTile instantiateMainMenuFanChallengeTile()
    {
        return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Items/" + (Dimensions.useSD ? "SD" : "HD") + "/MainMenuFanChallengeTile")) as GameObject).GetComponent<MainMenuFanChallengeTile>();
    }

	/// <summary>
	/// Loads the prefab named "StickFootballFanChallengeTile", not a name ending in "Item".
	/// </summary>
	public StickFootballItem instantiateStickFootballFanChallengeItem()
	{
		return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Items/" + (Dimensions.useSD ? "SD" : "HD") + "/StickFootballFanChallengeTile")) as GameObject).GetComponent<StickFootballItem>();
	}

	/// <summary>
	/// Returns the bare GameObject, like instantiateBackgroundMenu, with no component lookup.
	/// </summary>
	public GameObject instantiateMainMenuEndTile()
	{
		return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Items/" + (Dimensions.useSD ? "SD" : "HD") + "/MainMenuEndTile")) as GameObject);
	}

	/// <summary>
	/// The two warning overlays live under "Prefabs/Items/", unlike the transition overlays, which
	/// load from "Prefabs/Menus/".
	/// </summary>
	public WarningOkOverlay instantiateWarningOkOverlay()
	{
		return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Items/" + (Dimensions.useSD ? "SD" : "HD") + "/WarningOkOverlay")) as GameObject).GetComponent<WarningOkOverlay>();
	}

	/// <summary>
	/// Despite the shorter method name, this loads "WarningYesNoOverlay" and returns its
	/// WarningYesNoOverlay component.
	/// </summary>
	public WarningYesNoOverlay instantiateWarningOverlay()
	{
		return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Items/" + (Dimensions.useSD ? "SD" : "HD") + "/WarningYesNoOverlay")) as GameObject).GetComponent<WarningYesNoOverlay>();
	}
	
	public RatingOverlay instantiateRatingOverlay()
	{
		return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Items/" + (Dimensions.useSD ? "SD" : "HD") + "/RatingOverlay")) as GameObject).GetComponent<RatingOverlay>();
	}

	/// <summary>
	/// The plain and searchable lists are separate prefabs with separate component types, so one
	/// cannot stand in for the other.
	/// </summary>
	public ItemList instantiateItemList()
	{
		return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Items/" + (Dimensions.useSD ? "SD" : "HD") + "/ItemList")) as GameObject).GetComponent<ItemList>();
	}

	public ItemListSearchable instantiateItemListSearchable()
	{
		return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Items/" + (Dimensions.useSD ? "SD" : "HD") + "/ItemListSearchable")) as GameObject).GetComponent<ItemListSearchable>();
	}

	public RegionListItem instantiateRegionListItem()
	{
		return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Items/" + (Dimensions.useSD ? "SD" : "HD") + "/RegionListItem")) as GameObject).GetComponent<RegionListItem>();
	}

	public FanTeamListItem instantiateFanTeamListItem()
	{
		return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Items/" + (Dimensions.useSD ? "SD" : "HD") + "/FanTeamListItem")) as GameObject).GetComponent<FanTeamListItem>();
	}

	public CountryListItem instantiateCountryListItem()
	{
		return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Items/" + (Dimensions.useSD ? "SD" : "HD") + "/CountryListItem")) as GameObject).GetComponent<CountryListItem>();
	}

    public FanChallengeListItem instantiateFanChallengeListItem()
    {
        return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Items/" + (Dimensions.useSD ? "SD" : "HD") + "/FanChallengeListItem")) as GameObject).GetComponent<FanChallengeListItem>();
    }

	public HighScoreListItem instantiateHighScoreListItem()
	{
		return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Items/" + (Dimensions.useSD ? "SD" : "HD") + "/HighScoreListItem")) as GameObject).GetComponent<HighScoreListItem>();
	}
	
	/// <summary>
	/// The prefab names here use "FriendsListItem" with an s, while the component types are named
	/// FriendListItem.
	/// </summary>
	public WorldDomFriendListItem instantiateWorldDomFriendListItem()
	{
		return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Items/" + (Dimensions.useSD ? "SD" : "HD") + "/WorldDomFriendsListItem")) as GameObject).GetComponent<WorldDomFriendListItem>();
	}

    /// <summary>
    /// Same naming pattern as above: the prefab is "TimeAttackFriendsListItem" and the component is
    /// TimeAttackFriendListItem.
    /// </summary>
    public TimeAttackFriendListItem instantiateTimeAttackFriendListItem()
    {
        return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Items/" + (Dimensions.useSD ? "SD" : "HD") + "/TimeAttackFriendsListItem")) as GameObject).GetComponent<TimeAttackFriendListItem>();
    }

	/// <summary>
	/// The plain friend item loads "FriendsListItem", a separate prefab from the WorldDom and
	/// TimeAttack variants.
	/// </summary>
	public FriendListItem instantiateFriendListItem()
	{
		return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Items/" + (Dimensions.useSD ? "SD" : "HD") + "/FriendsListItem")) as GameObject).GetComponent<FriendListItem>();
	}

	public BootListLargeItem instantiateBootListLargeItem()
	{
		return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Items/" + (Dimensions.useSD ? "SD" : "HD") + "/BootListLargeItem")) as GameObject).GetComponent<BootListLargeItem>();
	}

	public BootListSmallItemWithParams instantiateBootListSmallItemWithParams()
	{
		return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Items/" + (Dimensions.useSD ? "SD" : "HD") + "/BootListSmallItemWithParams")) as GameObject).GetComponent<BootListSmallItemWithParams>();
	}

	public BootListSmallItem instantiateBootListSmallItem()
	{
		return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Items/" + (Dimensions.useSD ? "SD" : "HD") + "/BootListSmallItem")) as GameObject).GetComponent<BootListSmallItem>();
	}
	
	public CreditsListItem instantiateCreditsListItem()
	{
		return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Items/" + (Dimensions.useSD ? "SD" : "HD") + "/CreditsListItem")) as GameObject).GetComponent<CreditsListItem>();
	}

	public DisclaimerListItem instantiateDisclaimerListItem()
	{
		return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Items/" + (Dimensions.useSD ? "SD" : "HD") + "/DisclaimerListItem")) as GameObject).GetComponent<DisclaimerListItem>();
	}

	/// <summary>
	/// The last three factories build the fan challenge table parts. Each returns its own component
	/// type, and each call makes a new clone that the caller must parent and destroy itself.
	/// </summary>
	public FanChallengeTablePanelListItem instantiateFanChallengeTablePanelListItem()
	{
		return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Items/" + (Dimensions.useSD ? "SD" : "HD") + "/FanChallengeTablePanelListItem")) as GameObject).GetComponent<FanChallengeTablePanelListItem>();
	}

	public FanChallengeTableListItem instantiateFanChallengeTableListItem()
	{
		return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Items/" + (Dimensions.useSD ? "SD" : "HD") + "/FanChallengeTableListItem")) as GameObject).GetComponent<FanChallengeTableListItem>();
	}

	public FanChallengeTableFixtureListItem instantiateFanChallengeTableFixtureListItem()
	{
		return (UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Items/" + (Dimensions.useSD ? "SD" : "HD") + "/FanChallengeTableFixtureListItem")) as GameObject).GetComponent<FanChallengeTableFixtureListItem>();
	}
}
