/*
 * A screen for searching and picking a fan team, filtering as the user types. Keyboard text is
 * copied into searchString every frame. Once the team list arrives, CheckSearch polls every 0.2 s
 * and refilters only when the text has changed. Data flows from the slide-in tween, to loading the
 * teams, to the searchable list, to confirming a choice and sending it. Success then switches the
 * background and the app mode, while failure shows the connection warning and allows another
 * attempt.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FanChallengeSelectFanTeamMenu : Menu {

	public TextMesh searchField;
	public Clickable searchArea;
	public GameObject searchPanel;
	public GameObject emptySearchFieldLabel;
	
	string searchString = string.Empty;
	private TouchScreenKeyboard keyboard;
	private ItemListSearchable selectTeamItemList;
	private FanTeamData[] fanTeams;
	private Vector3 selectRegionPos;
	private Vector3 searchPanelPos;
	private string lastSearchString;
	private bool hasSearchBeenClicked;
	
	private GarteNoLogin garteNoLogin;

	public override void init () {
		// Matching lastSearchString to the starting text keeps CheckSearch from running a search
		// before anything is typed.
		lastSearchString = searchString;
		hasSearchBeenClicked = false;
		base.init();
		searchPanelPos = searchPanel.transform.position;
			
		searchArea.click+=searchAreaClick;
		backButton.click+=onBackButtonClicked;
		
		garteNoLogin = new GarteNoLogin();
		
		showEmptySearchFieldLabel();
		
		// showSelectTeam runs after the line above, so when it builds the list it replaces
		// garteNoLogin with an instance that also carries the send handlers.
		showSelectTeam();
		selectTeamItemList.showHelp();
		
		keyboard = TouchScreenKeyboard.Open(searchField.text, TouchScreenKeyboardType.Default,false,false,false);
	}
	
	public void hideKeyboard(){
		if (keyboard!=null){
			keyboard.active = false;
		}
	}

	protected override void Update () {
		if (keyboard!=null){
			// Each frame, the open keyboard's text becomes the search string, which the field then
			// mirrors.
			searchString = keyboard.text;
		}
		
		searchField.text = searchString;
	}
	
	private void searchAreaClick(){
		// Every tap reopens the keyboard; only the first one clears the default text.
		// clear the default text
		if (!hasSearchBeenClicked) {
			searchField.text = string.Empty;
			hasSearchBeenClicked = true;
		}
		
		hideEmptySearchFieldLabel();
		
		keyboard = TouchScreenKeyboard.Open(searchField.text, TouchScreenKeyboardType.Default,false,false,false);
	}
	
	private void CheckSearch() {
		// Skipping unchanged text means a search only runs when the user actually edits the query,
		// not on every 0.2 s tick.
		if (searchString != lastSearchString) {
			if (searchString.Length == 0) {
				showEmptySearchFieldLabel();	
			} else {
				hideEmptySearchFieldLabel();
			}

			doSearch();
			lastSearchString = searchString;
		}
	}
	
	void doSearch() {

		System.Collections.Generic.List<FanTeamData> matchingTeams = new System.Collections.Generic.List<FanTeamData>();
		bool added;
		
		// An empty query matches nothing, so searchTeams receives an empty array and the help text
		// is shown instead of the empty-result warning.
		bool showHelp = searchString.Length == 0;
		if (!showHelp) {
			string searchTerm = searchString.ToLower();
			foreach (FanTeamData team in fanTeams)
			{
				added = false;
				// The match is a case-insensitive prefix test on the name or any alias. For
				// example, "ro" matches a team named "Rovers" or one with an alias "ROV", but not
				// "Forest Rovers".
				if (team.name.ToLower().StartsWith(searchTerm)) {
					added = true;
				} else {
					foreach (string alias in team.aliases) {
						if (alias.ToLower().StartsWith(searchTerm)) {
							added = true;
						}
					}
				}
				if (added) {
					matchingTeams.Add(team);
				}
			}
		}
		
		// The list is always handed an array, possibly of length zero, before help or a warning is
		// shown on top of it.
		FanTeamData[] filteredTeams = matchingTeams.ToArray();
		
		selectTeamItemList.searchTeams(filteredTeams);
		
		if (showHelp) {
			selectTeamItemList.showHelp();
		} else if (matchingTeams.Count==0) {
			selectTeamItemList.showEmptyWarning();
		}
	}
	
	public void OnGUI() {
		
	}
	
	private void loadFanTeams(){
		garteNoLogin.retrieveFanTeams();
		garteNoLogin.retrieveFanTeamsListComplete+=fanTeamsReceived;
		garteNoLogin.retrieveFanTeamsListFailed+=fanTeamsReceiveError;
	}
	
	private void fanTeamsReceived(FanTeamData[] fanTeamData){
		// Both handlers are removed on either outcome, so each load reacts to at most one result.
		garteNoLogin.retrieveFanTeamsListComplete-=fanTeamsReceived;
		garteNoLogin.retrieveFanTeamsListFailed-=fanTeamsReceiveError;
		fanTeams = fanTeamData;
		selectTeamItemList.initTeams(fanTeams);
		selectTeamItemList.onChangeTeamConfirm+=onSelectTeamConfirmation;
		selectRegionPos = selectTeamItemList.transform.position;
		// Polling starts only here, so doSearch never runs before fanTeams is set.
		InvokeRepeating("CheckSearch",0.2f,0.2f);
	}
	
	private void fanTeamsReceiveError(){
		garteNoLogin.retrieveFanTeamsListComplete-=fanTeamsReceived;
		garteNoLogin.retrieveFanTeamsListFailed-=fanTeamsReceiveError;
		selectTeamItemList.showConnectionWarning();
	}
	
	public override IEnumerator tweenIn(){
		App.instance.hideBanner();
		tweening = true;
		// Both panels are first moved off-screen on the X axis only, the search panel to the left
		// and the list to the right, so the flow can slide them back to their saved positions.
		searchPanel.transform.position = TweenHelper.getTargetPosition(searchPanel.transform.position,TweenHelper.instance.left,TweenHelper.TargetType.JUST_X); 
		selectTeamItemList.transform.position = TweenHelper.getTargetPosition(selectTeamItemList.transform.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X);
		GoTweenFlow flow = new GoTweenFlow();
		flow.insert(0, createPosTween(selectTeamItemList.transform,selectRegionPos));
		// The 0.2 s offset makes the search panel follow the list instead of moving at the same
		// moment.
		flow.insert(0.2f, createPosTween(searchPanel.transform,searchPanelPos));
				
		flow.play();
		while(flow.state != GoTweenState.Complete) {
			yield return null;
		}
		flow.destroy();
		tweening=false;
		// Teams are requested only after the slide-in has finished.
		loadFanTeams();
	}

	public override IEnumerator tweenOut(){
		tweening=true;
		GoTweenFlow flow = new GoTweenFlow();
		flow.insert(0, createPosTween(selectTeamItemList.transform,TweenHelper.getTargetPosition(selectTeamItemList.transform.position,TweenHelper.instance.left,TweenHelper.TargetType.JUST_X)));
		flow.insert(0.2f, createPosTween(searchPanel.transform,TweenHelper.getTargetPosition(searchPanel.transform.position,TweenHelper.instance.right,TweenHelper.TargetType.JUST_X)));
		
		flow.play();
		while(flow.state != GoTweenState.Complete) {
			yield return null;
		}
		flow.destroy();
		tweening=false;
	}
		
	private void showSelectTeam() {
		if (selectTeamItemList==null){
			selectTeamItemList = MenuManager.instance.instantiateItemListSearchable();
			selectTeamItemList.transform.parent = transform;
			selectTeamItemList.setMaster(this);
			garteNoLogin = new GarteNoLogin();
			garteNoLogin.sendFanTeamComplete+=sendFanTeamComplete;
			garteNoLogin.sendFanTeamFailed+=sendFanTeamFailed;
		}
	}
	
	private void onSelectTeamConfirmation(FanTeamData teamData){
		// Unsubscribing blocks further confirmations while the send is pending. sendFanTeamFailed
		// subscribes again so the user can retry.
		selectTeamItemList.onChangeTeamConfirm-=onSelectTeamConfirmation;
		string eventName = "Fan team chosen";
        Dictionary<string, string> eventArguments = new Dictionary<string, string>();
        eventArguments.Add("team", teamData.name);
        FlurryAnalytics.logEventWithParameters(eventName, eventArguments, false);
		// The send uses the player id from the settings store together with the chosen team's id.
		int playerId = SettingsStore.retrieveSetting<int>(SettingsIds.playerId);
		garteNoLogin.sendFanChallengeTeam(playerId,teamData.id);
		FanChallengeFanRankMenu.clearCachedInfo();
		
	}
	
	private void sendFanTeamComplete(FanTeam fanTeam) {
		App.instance.SetMenuBackgroundForTeam(fanTeam);
		App.instance.enterFanChallengeMode();
	}
	
	private void revertBackground() {
		App.instance.ResetMenuBackground();
	}
	
	private void sendFanTeamFailed(string errorMsg) {
		// A failed send reuses the connection warning, and a team can be confirmed again.
		fanTeamsReceiveError();
		selectTeamItemList.onChangeTeamConfirm+=onSelectTeamConfirmation;
	}
	
	private void onBackButtonClicked(){
		// Removing the handler first stops repeated taps from starting several back transitions.
		backButton.click-=onBackButtonClicked;
		hideKeyboard();
		revertBackground();
		App.instance.tweenBack();
	}
	
	public void hideEmptySearchFieldLabel() {
		emptySearchFieldLabel.SetActive(false);	
	}
	
	public void showEmptySearchFieldLabel() {
		emptySearchFieldLabel.SetActive(true);	
	}
	
	public void disableBackButton() {
		backButton.click-=onBackButtonClicked;
	}
	
	/// <summary>
	/// This is paired with disableBackButton. Calling it twice without a disable in between would
	/// subscribe the handler twice.
	/// </summary>
	public void enableBackButton() {
		backButton.click+=onBackButtonClicked;	
	}
		
}
