/*
 * Builds and runs the world domination menu, a horizontally centred scroll of match tiles set on a
 * diagonal, with a trophy tile after the last match and end tiles on both sides. init reads the
 * player settings, match list and saved progress, then calls createItems to give the next playable
 * match, or a match just won, its own tile. All other matches in view take tiles from two pools of
 * five, one for won matches and one for locked ones, which onItemChanged hands out and takes back
 * as the centred item moves. After a match is won, a chain of callbacks plays the transition:
 * transitionComplete, then levelUnlockedTransitionComplete, then a fade handler. Tile input stays
 * off until that chain ends, and it may show a rating overlay first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WorldDomMenu : Menu
{
	public GameObject flagContainer;
	public FlagRenderer flag;
	public TextMesh nameField;
	public TextMesh stars;
	public GameObject starsHolder;
	public GameObject title;
	
	/// <summary>
	/// Set by the first tile click so that later clicks do nothing until OnEnable clears it, when
	/// the menu is shown again.
	/// </summary>
	private bool actingOnClick = false;
	
	/// <summary>
	/// Distance between neighbouring tiles: tile i sits at (i * sizex, i * sizey). For example,
	/// tile 2 sits at (1240, 720). The scroll pane also uses sizex as its item size.
	/// </summary>
	private float sizex = 620.0f;
	private float sizey = 360.0f;
	
	/// <summary>
	/// Size of each tile pool. onItemChanged keeps at most five indices (centre ± 2) alive, so each
	/// pool can cover the whole window.
	/// </summary>
	private int numTiles = 5;
	
	private int currentIndex;
	/// <summary>
	/// Indices that have a tile of their own from createItems. -1 means none. onItemChanged never
	/// fills these from the pools.
	/// </summary>
	private int nextIndex = -1;
	private int dominatedTileIndex = -1;
	private int maxStars = 3;
	
	private WorldDomTile worldDomTile;
	
	private WorldDomTile justDominatedLockedTile;
	private WorldDomTile justDominatedUnlockedTile;
	
	private CenteredScroll scrollPane;
	private List<WorldDomTile> tiles;

	private WorldDomTileManager[] dominatedTiles;
	private WorldDomTileManager[] lockedTiles;
	
	/// <summary>
	/// One entry per match index: the pooled manager that shows that match now, or null when the
	/// index is out of view or has its own tile.
	/// </summary>
	private WorldDomTileManager[] tiledata;
	
	private MainMenuFanChallengeTile mainMenuFanChallengeTile;
	
	private MatchData[] matches;
	
	private Dictionary<string, WorldDomScoreData> bestMatches;
	
	private int numStars = 0;
	
	/// <summary>
	/// Scroll item to focus: the next playable match, or the match just won. It is set to
	/// matches.Length, the trophy tile, when neither exists.
	/// </summary>
	private int position = 0;

	private int playerId;
	
	private bool nextSelected = false;
	private bool justDominated = false;
	private int justDominatedIndex;
	private int originalPosition;
	
	private bool showTransition = false;
	
	private RatingOverlay ratingOverlay;

	/// <summary>
	/// The on-screen resting positions that tweenIn moves each piece back to. They are captured
	/// once on the first init; scrollPanePos is also overwritten in tweenOut and onTileClicked.
	/// </summary>
	private Vector3 scrollPanePos;
	private Vector3 starsPos;
	private Vector3 flagPos;
	private Vector3 titlePos;
	private Vector3 backPos;

	private bool initialized = false;

	/// <summary>
	/// A playerId of 0 means no id has been recorded yet. If the stored id has changed since the
	/// last build, the scroll pane is destroyed and the menu is rebuilt. The back button and fan
	/// tile handlers are removed first because init adds them again.
	/// </summary>
	private void OnEnable()
	{
		if(mainMenuFanChallengeTile != null)
		{
			mainMenuFanChallengeTile.init();
		}
		
		if(playerId != 0)
		{
			if(SettingsStore.retrieveSetting<int>(SettingsIds.playerId) != playerId)
			{
				Destroy(scrollPane.gameObject);
				backButton.click -= onBackButtonClicked;
				mainMenuFanChallengeTile.click -= onMainMenuFanChallengeTileClicked;
				
				init();
				
				playerId = SettingsStore.retrieveSetting<int>(SettingsIds.playerId);
			}
		}
		else
		{
			playerId = SettingsStore.retrieveSetting<int>(SettingsIds.playerId);
		}
			
		actingOnClick = false;
	}
	
	/// <summary>
	/// Order matters here. createItems must run before the trophy tile is made, because that tile
	/// needs nextIndex and numStars. The pools and tiledata must exist before the first
	/// onItemChanged call.
	/// </summary>
	public override void init()
	{
		base.init();
		
		flag.init(SettingsStore.retrieveSetting<string>(SettingsIds.country));
		nameField.text = SettingsStore.retrieveSetting<string>(SettingsIds.playerFullName);
		
		matches = MatchesStore.retrieveAllMatches();
		bestMatches = ProgressStore.retrieveAllWorldDom();
		
		// Scroll content is wide enough for every match plus the trophy. For example, 10 matches
		// give 620 * 11 = 6820 units, starting half a tile to the left of tile 0.
		Rect visibleRect = new Rect(-sizex * 0.5f, -Dimensions.screenHeight*0.5f, sizex * (matches.Length + 1), Dimensions.screenHeight);
		Rect scrollRect = new Rect(-Dimensions.screenWidth*0.5f, -Dimensions.screenHeight*0.5f, Dimensions.screenWidth, Dimensions.screenHeight);
		scrollPane = (new GameObject("scroll")).AddComponent<CenteredScroll>();
		scrollPane.transform.parent = transform;
		// Moves the scroll pane one unit nearer along z than its parent.
		scrollPane.transform.localPosition = new Vector3(scrollPane.transform.localPosition.x, scrollPane.transform.localPosition.y, scrollPane.transform.localPosition.z - 1.0f);
		scrollPane.init(scrollPane.gameObject, visibleRect, scrollRect, CenteredScroll.Direction.X, sizex);
		
		tiles = new List<WorldDomTile>();
		currentIndex = 0;
		
		tiledata = new WorldDomTileManager[matches.Length];
		
		createItems();
		// The trophy is unlocked only when no next match tile was made, which means every match
		// has been won, the last one perhaps just now.
		createTrophyTile(matches.Length, nextIndex == -1, numStars, maxStars);
		
		// No next tile and no just-won tile was made, so the trophy index becomes the focus.
		if(!nextSelected)
		{
			position = matches.Length;
		}
		
		createDominatedTiles();
		createLockedTiles();
		
		// With currentIndex at 0, this first call frees nothing and fills indices 0 to 2 from the
		// pools.
		onItemChanged(0);
		scrollPane.itemChanged += onItemChanged;
		
		// Four main-menu end tiles go before the first match, and four go after the trophy.
		createMainMenuEndTile(-4);
		createMainMenuEndTile(-3);
		createMainMenuEndTile(-2);
		createMainMenuEndTile(-1);
		
		createMainMenuEndTile(matches.Length + 1);
		createMainMenuEndTile(matches.Length + 2);
		createMainMenuEndTile(matches.Length + 3);
		createMainMenuEndTile(matches.Length + 4);
		
		// Parented to the menu rather than the scroll pane, so the fan challenge tile stays at
		// (620, -360) while the list scrolls.
		createFanChallengeTile(1, -1);
		
		originalPosition = position;
		stars.text = numStars.ToString() + " / " + maxStars.ToString();
		
		backButton.click += onBackButtonClicked;

		if(!initialized)
		{
			scrollPanePos = scrollPane.transform.position;
			flagPos = flagContainer.transform.position;
			starsPos = starsHolder.transform.position;
			titlePos = title.transform.position;
			backPos = backButton.transform.position;
		}
		
		initialized = true;
		
		// During a win transition, input stays off. setTileListActive(true) at the end of the
		// callback chain turns it back on, and that also hooks up the fan tile.
		if(showTransition)
		{
			setTileListActive(false);
		}
		else
		{
			mainMenuFanChallengeTile.click += onMainMenuFanChallengeTileClicked;
		}
	}
	
	public void startFromItem(int index)
	{
		scrollPane._enableScroll = true;
		scrollPane.scrollToItemInstantly(index);
	}

	/// <summary>
	/// Saves the centred index so that tweenIn can scroll back to it. Each piece then slides
	/// off-screen 0.05 s after the one before, and the coroutine finishes only when the whole flow
	/// is complete.
	/// </summary>
	public override IEnumerator tweenOut()
	{
		tweening = true;
		
		GoTweenFlow flow = new GoTweenFlow();
		
		SettingsStore.storeSetting(SettingsIds.worldDomLastSelectedTile, currentIndex);
		
		scrollPanePos = scrollPane.transform.position;
		
		flow.insert(0.05f, createPosTween(scrollPane.transform, TweenHelper.getTargetPosition(scrollPane.transform.position, TweenHelper.instance.scrollOutRight, TweenHelper.TargetType.X_AND_Y)));
		flow.insert(0.10f, createPosTween(flagContainer.transform, TweenHelper.getTargetPosition(flagContainer.transform.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X)));
		flow.insert(0.15f, createPosTween(starsHolder.transform, TweenHelper.getTargetPosition(starsHolder.transform.position, TweenHelper.instance.bottom, TweenHelper.TargetType.JUST_Y)));
		flow.insert(0.20f, createPosTween(title.transform, TweenHelper.getTargetPosition(title.transform.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X)));
		flow.insert(0.25f, createPosTween(backButton.transform, TweenHelper.getTargetPosition(backButton.transform.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X)));
		
		flow.play();
		
		while(flow.state != GoTweenState.Complete)
		{
			yield return null;
		}
		
		flow.destroy();
		
		tweening = false;
	}
	
	/// <summary>
	/// Puts every piece at its off-screen spot at once, then tweens each one back to its saved
	/// position. About 0.1 s into the flow, scrolling is turned on again and the list glides to the
	/// last saved tile over 0.5 s.
	/// </summary>
	public override IEnumerator tweenIn()
	{	
		App.instance.showBanner();
		
		tweening = true;
		
		int index = SettingsStore.retrieveSetting<int>(SettingsIds.worldDomLastSelectedTile);
		
		scrollPane.transform.position = TweenHelper.getTargetPosition(scrollPane.transform.position, TweenHelper.instance.scrollOutRight);
		scrollPane._enableScroll = false;
		flagContainer.transform.position = TweenHelper.getTargetPosition(flagContainer.transform.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X);
		starsHolder.transform.position = TweenHelper.getTargetPosition(starsHolder.transform.position, TweenHelper.instance.bottom, TweenHelper.TargetType.JUST_Y);
		title.transform.position = TweenHelper.getTargetPosition(title.transform.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X);
		backButton.transform.position = TweenHelper.getTargetPosition(backButton.transform.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X);
		
		GoTweenFlow flow = new GoTweenFlow();
		flow.insert(0.0f, createPosTween(scrollPane.transform, scrollPanePos));
		flow.insert(0.05f, createPosTween(flagContainer.transform, flagPos));
		flow.insert(0.10f, createPosTween(starsHolder.transform, starsPos));
		flow.insert(0.15f, createPosTween(title.transform, titlePos));
		flow.insert(0.20f, createPosTween(backButton.transform, backPos));
		
		flow.play();
		
		bool scrolled = false;
		while(flow.state != GoTweenState.Complete)
		{
			// The scrolled flag makes sure scrollToItem fires only once, even though this check
			// runs every frame.
			if(flow.totalElapsedTime > 0.1 && scrolled == false)
			{
				scrolled = true;
				scrollPane._enableScroll = true;

				scrollPane.scrollToItem(index, 0.5f);
				
			}
			yield return null;
		}
		
		flow.destroy();
		
		tweening = false;

		// Waits one frame after the tween before unloading unused assets.
		yield return null;

		Resources.UnloadUnusedAssets();
	}
	
	/// <summary>
	/// Called when the just-won tile finishes its animation. It scrolls one item past the original
	/// focus, onto the newly unlocked match, and waits for the scroll pane to report the item
	/// change.
	/// </summary>
	private void transitionComplete(WorldDomTile tile)
	{
		tile.transitionComplete -= transitionComplete;
		
		scrollPane.itemChanged += levelUnlockedTransitionComplete;
		scrollPane.scrollToItem(originalPosition + 1, 0.5f);
	}
	
	/// <summary>
	/// Runs once, on the first item change after that scroll. It swaps the locked copy for the
	/// unlocked copy at the same spot and fades the unlocked one in. It then picks which handler
	/// will restore input when the fade completes.
	/// </summary>
	private void levelUnlockedTransitionComplete(int i)
	{
		scrollPane.itemChanged -= levelUnlockedTransitionComplete;
		
		// The last match has no following tile to unlock, so input comes back at once.
		if(justDominatedUnlockedTile == null)
		{
			setTileListActive(true);
			return;
		}
		
		justDominatedLockedTile.gameObject.SetActive(false);
		justDominatedUnlockedTile.gameObject.SetActive(true);
		justDominatedUnlockedTile.unFade();
		
		bool displayRatingOverlay = false;
		// The prompt tier depends on how many times the player has chosen "not now". Counts 0, 1
		// and 2 each read their own configured level. For example, with a count of 1, the overlay
		// appears only if the last match index equals rating2WorldDomLevel.
		if(SettingsStore.retrieveSetting<bool>(SettingsIds.hasRatedGame) == false && ConfigStore.retrieveConfig<bool>(ConfigIds.showRatingPrompt))
		{
			int levelWhenOverlayShouldBeDisplayed;
			int hasNotRatedGameTimes = SettingsStore.retrieveSetting<int>(SettingsIds.hasNotRatedGameTimes);
			int worldDomLastMatchIndex = SettingsStore.retrieveSetting<int>(SettingsIds.worldDomLastMatchIndex);
			
			if(hasNotRatedGameTimes == 0) //first layer
			{
				levelWhenOverlayShouldBeDisplayed = ConfigStore.retrieveConfig<int>(ConfigIds.rating1WorldDomLevel);
			}
			else if(hasNotRatedGameTimes == 1) //second layer
			{
				levelWhenOverlayShouldBeDisplayed = ConfigStore.retrieveConfig<int>(ConfigIds.rating2WorldDomLevel);
			}
			else if(hasNotRatedGameTimes == 2) //third layer
			{
				levelWhenOverlayShouldBeDisplayed = ConfigStore.retrieveConfig<int>(ConfigIds.rating3WorldDomLevel);
			}
			else //just remains in the game so it doesn't cycle back around
			{
				levelWhenOverlayShouldBeDisplayed = -1;
			}
			
			if(worldDomLastMatchIndex == levelWhenOverlayShouldBeDisplayed)
			{
				displayRatingOverlay = true;
			}
		}
		
		// Exactly one fade handler is attached. Either path ends in setTileListActive(true); the
		// overlay path gets there through its buttons.
		if(!displayRatingOverlay)
		{
			justDominatedUnlockedTile.onFadeComplete += onTileUnfadeComplete;
		}
		else
		{
			justDominatedUnlockedTile.onFadeComplete += showRatingOverlay;
		}
	}
	
	private void onTileUnfadeComplete()
	{
		justDominatedUnlockedTile.onFadeComplete -= onTileUnfadeComplete;
		
		setTileListActive(true);
	}
	
	private void onMainMenuFanChallengeTileClicked()
	{
		// For restarting app from main menu fan challenge level
		SettingsStore.storeSetting(SettingsIds.mainMenuLastSelectedTile, 1);
		
		// Starts the fan challenge menu as a coroutine.
		StartCoroutine(App.instance.showFanChallengeMenu());
	}

	private void createFanChallengeTile(int indexX, int indexY)
	{
		mainMenuFanChallengeTile = MenuManager.instance.instantiateMainMenuFanChallengeTile();
		mainMenuFanChallengeTile.init();
		mainMenuFanChallengeTile.transform.parent = transform;
		
		mainMenuFanChallengeTile.transform.localPosition = new Vector3(sizex * indexX, sizey * indexY, -0.1f);
	}
	
	/// <summary>
	/// Goes at index matches.Length, one diagonal step after the last match, with z at -0.1 like
	/// the end tiles.
	/// </summary>
	private void createTrophyTile(int index, bool isUnlocked, int numStars, int maxStars)
	{
		WorldDomTrophyTile tile = MenuManager.instance.instantiateWorldDomTileTrophy();
		tile.transform.parent = scrollPane.transform;
		
		tile.transform.localPosition = new Vector3(sizex * index, sizey * index, -0.1f);
		
		tile.init(isUnlocked, numStars, maxStars);
	}

	private void createMainMenuEndTile(int index)
	{	
		GameObject tile = MenuManager.instance.instantiateMainMenuEndTile();
		tile.transform.parent = scrollPane.transform;
		
		tile.transform.localPosition = new Vector3(sizex * index, sizey * index, -0.1f);
	}

	/// <summary>
	/// Builds a Match from the tile's data, makes it the current match, and opens the pre-match
	/// menu. Before that, the method saves worldDomIndex minus one as the last selected tile, which
	/// is the value tweenIn scrolls back to.
	/// </summary>
	private void onTileClicked(MatchData matchData)
	{
		if(actingOnClick)
		{
			return;
		}
		
		actingOnClick = true;
		
		scrollPanePos = scrollPane.currentItemPos;
		
		// stored for when we want to restart the app
		SettingsStore.storeSetting(SettingsIds.worldDomLastSelectedTile, matchData.worldDomIndex - 1);
		
		string country = SettingsStore.retrieveSetting<string>(SettingsIds.country);
		string bootId = SettingsStore.retrieveSetting<string>(SettingsIds.bootId);
		
		Match match = new Match();
		match.matchConfig = new MatchConfig();
		// The integer Random.Range excludes its upper bound. For example, minGoals 1 and maxGoals
		// 4 give 1, 2 or 3 goals.
		match.opponentTargetNumGoals = UnityEngine.Random.Range(matchData.minGoals, matchData.maxGoals);
		match.matchConfig.gameMode = "worldDom";
		match.matchConfig.matchId = matchData.matchId;
		match.matchConfig.worldDomIndex = matchData.worldDomIndex;
		match.matchConfig.matchData = matchData;
		match.matchConfig.bootsData = BootsStore.retrieveBootById(bootId);
		match.matchConfig.playerTeam = TeamsStore.retrieveTeamById(country);
		match.matchConfig.opponentTeam = TeamsStore.retrieveTeamById(matchData.teamId);

		MatchManager.instance.currentMatch = match;
		
		App.instance.showWorldDomPreMatchMenu();
	}
	
	private void onBackButtonClicked()
	{
		StartCoroutine(App.instance.tweenBackFromWorldDom());
	}
	
	/// <summary>
	/// Turns tile input off while the overlay is open. Each overlay button removes both handlers,
	/// turns input back on and destroys the overlay.
	/// </summary>
	private void showRatingOverlay()
	{
		setTileListActive(false);

		ratingOverlay = MenuManager.instance.instantiateRatingOverlay();
		ratingOverlay.initWithBlackout();
		ratingOverlay.onNotNowButtonClicked += onNotNowButtonClick;
		ratingOverlay.onRateGameButtonClicked += onRateGameButtonClick;
	}

	private void onNotNowButtonClick()
	{
		// Each refusal moves the player to the next prompt tier in
		// levelUnlockedTransitionComplete.
		int hasNotRatedGameTimes = SettingsStore.retrieveSetting<int>(SettingsIds.hasNotRatedGameTimes);
		
		SettingsStore.storeSetting(SettingsIds.hasNotRatedGameTimes, hasNotRatedGameTimes + 1);
		
		ratingOverlay.onNotNowButtonClicked -= onNotNowButtonClick;
		ratingOverlay.onRateGameButtonClicked -= onRateGameButtonClick;
		
		setTileListActive(true);
		
		Destroy(ratingOverlay.gameObject);
	}

	private void onRateGameButtonClick()
	{
		ratingOverlay.onNotNowButtonClicked -= onNotNowButtonClick;
		ratingOverlay.onRateGameButtonClicked -= onRateGameButtonClick;
		
		StickUtil.linkOutToRateApp();
		
		setTileListActive(true);
		
		Destroy(ratingOverlay.gameObject);
	}
	
	/// <summary>
	/// Adds or removes onTileClicked on the dedicated tiles and on every tile in the dominated
	/// pool. Locked pool tiles never get a click handler. dominatedTiles must already exist, so
	/// this can only run after createDominatedTiles.
	/// </summary>
	private void setTileListActive(bool isActive)
	{
		scrollPane.enableDragging = isActive;
		
		for(int i = 0; i < tiles.Count; ++i)
		{
			if(isActive)
			{
				tiles[i].onClick += onTileClicked;
			}
			else
			{
				tiles[i].onClick -= onTileClicked;
			}
		}

		for(int i = 0; i < dominatedTiles.Length; ++i)
		{
			if(isActive)
			{
				dominatedTiles[i].tile.onClick += onTileClicked;
			}
			else
			{
				dominatedTiles[i].tile.onClick -= onTileClicked;
			}
		}
		
		if(isActive)
		{
			mainMenuFanChallengeTile.click += onMainMenuFanChallengeTileClicked;
		}
		else
		{
			mainMenuFanChallengeTile.click -= onMainMenuFanChallengeTileClicked;
		}
	}
	
	/// <summary>
	/// Walks the matches in order and makes a dedicated tile for at most one won match, the one
	/// whose worldDomIndex equals the stored justDominatedIndex, and for the match after it or the
	/// first unbeaten match. Other matches get no tile here. Stars are added up along the way: for
	/// example, 10 matches give maxStars 30.
	/// </summary>
	private void createItems()
	{
		numStars = 0;
		maxStars = 3 * matches.Length;
		
		nextSelected = false;
		nextIndex = -1;
		dominatedTileIndex = -1;
		justDominated = false;
		justDominatedIndex = SettingsStore.retrieveSetting<int>(SettingsIds.justDominatedIndex);
		showTransition = false;
		
		matches = MatchesStore.retrieveAllMatches();
		// A local copy that hides the bestMatches field inside this method.
		Dictionary<string, WorldDomScoreData> bestMatches = ProgressStore.retrieveAllWorldDom();
		
		for(int i = 0; i < matches.Length; ++i)
		{
			MatchData matchData = matches[i];
			
			WorldDomScoreData score = bestMatches.ContainsKey(matchData.matchId) ? bestMatches[matchData.matchId] : null;
			
			// justDominated is only true after an earlier pass found the just-won match. So this
			// case catches the match right after it and gives it a locked copy and an unlocked
			// copy at the same spot.
			if(justDominated && justDominatedIndex + 1 == matchData.worldDomIndex)
			{
				worldDomTile = null; // don't create anything here - we will after the transition
				
				// super fucking weird, but we do this to prevent the tiles from freaking out: create two of them
				justDominatedLockedTile = MenuManager.instance.instantiateWorldDomTileLocked();
				// The locked copy is shown during the transition, and the unlocked one stays
				// inactive until levelUnlockedTransitionComplete swaps them.
				justDominatedLockedTile.init(matchData, false, false);
				justDominatedLockedTile.transform.parent = scrollPane.transform;
				justDominatedLockedTile.transform.localPosition = new Vector3(i * sizex, i * sizey, 0.0f);
				
				justDominatedUnlockedTile = MenuManager.instance.instantiateWorldDomTileNext();
				justDominatedUnlockedTile.init(matchData, true, true);
				justDominatedUnlockedTile.onClick += onTileClicked;
				justDominatedUnlockedTile.transform.parent = scrollPane.transform;
				justDominatedUnlockedTile.transform.localPosition = new Vector3(i * sizex, i * sizey, 0.0f);

				justDominatedUnlockedTile.gameObject.SetActive(false);
				
				tiles.Add(justDominatedUnlockedTile);
				
				nextIndex = i;
			}
			else if(score != null && score.won)
			{
				numStars += score.stars;
				
				// The stored index is cleared here so the transition plays only once. The saved
				// tile is set to this worldDomIndex unreduced, one more than onTileClicked would
				// store for the same match.
				if(justDominatedIndex == matchData.worldDomIndex)
				{
					position = i;
					nextSelected = true;
					
					worldDomTile = MenuManager.instance.instantiateWorldDomTileDominated();
					worldDomTile.init(matchData, true, false, true);
					worldDomTile.transitionComplete += transitionComplete;
					worldDomTile.onClick += onTileClicked;
					
					justDominated = true;
					// A value of -1 marks that no transition is waiting.
					SettingsStore.storeSetting(SettingsIds.justDominatedIndex, -1);
					SettingsStore.storeSetting(SettingsIds.worldDomLastSelectedTile, matchData.worldDomIndex);
					
					showTransition = true;
					
					tiles.Add(worldDomTile);
					
					dominatedTileIndex = i;
				}
			}
			else if(!nextSelected)
			{
				position = i;
				nextSelected = true;
				
				worldDomTile = MenuManager.instance.instantiateWorldDomTileNext();
				worldDomTile.init(matchData, true, true);
				worldDomTile.disableFade();
				worldDomTile.onClick += onTileClicked;
				
				tiles.Add(worldDomTile);
				
				nextIndex = i;
			}
			
			// Places whichever dedicated tile this pass made, then clears the field so the next
			// pass starts empty.
			if(worldDomTile != null)
			{
				worldDomTile.transform.parent = scrollPane.transform;
				worldDomTile.transform.localPosition = new Vector3(i * sizex, i * sizey, 0.0f);
				
				// null this out, that way we can make sure we don't accidentally use it again
				worldDomTile = null;
			}
		}
	}

	/// <summary>
	/// Creates the pool of won-match tiles, kept under the menu until a tile is handed out.
	/// </summary>
	private void createDominatedTiles()
	{
		dominatedTiles = new WorldDomTileManager[numTiles];
		for(int i = 0; i < numTiles; ++i)
		{
			WorldDomTile tile = MenuManager.instance.instantiateWorldDomTileDominated();
			
			dominatedTiles[i] = tile.GetComponent<WorldDomTileManager>();
			dominatedTiles[i].init();
			dominatedTiles[i].transform.parent = transform;
		}
	}
	
	/// <summary>
	/// Hands out the first manager not in use and marks it in use. It returns null when all five
	/// are taken.
	/// </summary>
	private WorldDomTile returnDominatedTile()
	{
		WorldDomTile tile = null;
		
		for(int i = 0; i < dominatedTiles.Length; ++i)
		{
			WorldDomTileManager manager = dominatedTiles[i];
			
			if(!manager.isAlive)
			{
				manager.setAlive(true);
				return manager.tile;
			}
		}
		
		return tile;
	}
	
	private void createLockedTiles()
	{
		lockedTiles = new WorldDomTileManager[numTiles];
		for(int i = 0; i < numTiles; ++i)
		{
			WorldDomTile tile = MenuManager.instance.instantiateWorldDomTileLocked();
			
			lockedTiles[i] = tile.GetComponent<WorldDomTileManager>();
			lockedTiles[i].init();
			lockedTiles[i].transform.parent = transform;
		}
	}
	
	/// <summary>
	/// Does the same as returnDominatedTile, for the locked pool.
	/// </summary>
	private WorldDomTile returnLockedTile()
	{
		WorldDomTile tile = null;
		
		for(int i = 0; i < lockedTiles.Length; ++i)
		{
			WorldDomTileManager manager = lockedTiles[i];
			
			if(!manager.isAlive)
			{
				manager.setAlive(true);
				return manager.tile;
			}
		}
		
		return tile;
	}

	/// <summary>
	/// Moves the live window from currentIndex ± 2 to index ± 2, both clamped to the match range.
	/// For example, going from 3 to 4 frees tile 1 and fills tile 6. An index at or past the trophy
	/// clamps to the last matches.
	/// </summary>
	private void onItemChanged(int index)
	{
		int currentMin = Mathf.Max(currentIndex - 2, 0);
		int currentMax = Mathf.Min(currentIndex + 2, matches.Length - 1);
		
		int min = Mathf.Max(index - 2, 0);
		int max = Mathf.Min(index + 2, matches.Length - 1);
		
		// Frees only those tiles in the old window that are outside the new one. Tiles in both
		// windows stay where they are.
		for(int i = currentMin; i <= currentMax; ++i)
		{
			if(i < min || i > max)
			{
				if(tiledata[i] != null)
				{
					tiledata[i].setAlive(false);
					tiledata[i] = null;
				}
			}
		}
		
		for(int i = min; i <= max; ++i)
		{
			// Dedicated tiles from createItems are skipped so that no pooled tile is drawn on top
			// of them.
			if(tiledata[i] == null && i != nextIndex && i != dominatedTileIndex)
			{
				createTileForIndex(i);
			}
		}
		
		currentIndex = index;
	}
	
	/// <summary>
	/// A won match gets a tile from the dominated pool with a click handler; any other match gets a
	/// locked tile with no handler. Either way, it is recorded in tiledata and placed on the
	/// diagonal.
	/// </summary>
	private void createTileForIndex(int index)
	{
		WorldDomTile tile = null;
		
		MatchData matchData = matches[index];
		WorldDomScoreData score = bestMatches.ContainsKey(matchData.matchId) ? bestMatches[matchData.matchId] : null;
		
		if(score != null && score.won)
		{
			tile = returnDominatedTile();
			tile.init(matchData, true, false);
			// Clears handlers left from an earlier use of this pooled tile, so one click fires
			// onTileClicked only once.
			tile.onClick = null;
			tile.onClick += onTileClicked;
			tiledata[index] = tile.GetComponent<WorldDomTileManager>();
			tiledata[index].setAlive(true);
		}
		else
		{
			tile = returnLockedTile();
			tile.init(matchData, false, false);
			tiledata[index] = tile.GetComponent<WorldDomTileManager>();
			tiledata[index].setAlive(true);
		}
		
		if(tile != null)
		{
			tile.transform.parent = scrollPane.transform;
			tile.transform.localPosition = new Vector3(index * sizex, index * sizey, 0.0f);
		}
	}
}
