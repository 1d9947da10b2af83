/*
 * Runs a two-step picker: the player chooses a region, then a country within it. Each step shows
 * an ItemList created through MenuManager and parented to this menu. Both lists open with an entry
 * preselected from the device's system language through m_countryMap. The shared backButton is
 * rewired at each step: from the region list it leaves the menu, and from the country list it
 * returns to regions. Picking a country stores it, logs it, sends a profile update and hands
 * control to App.instance.enterWorldDomMode.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class SelectTeamMenu : Menu
{
	/// <summary>
	/// A new selectRegionItemList is built each time the region step is shown.
	/// selectCountryItemList is null until the country step is first shown, and it becomes null
	/// again after backing out of that step.
	/// </summary>
	private ItemList selectRegionItemList;
	private ItemList selectCountryItemList;
	
	/// <summary>
	/// regions is loaded once in init. countries is reloaded for each chosen region.
	/// </summary>
	private string[] regions;
	private string[] countries;
	
	private Vector3 selectRegionPos ;
    /// <summary>
    /// Maps the system language to a country id used for preselection. Several languages share one
    /// id, as Spanish, Catalan and Basque all map to "Spain". Only the keys must differ, since Add
    /// throws on a repeated key.
    /// </summary>
    private Dictionary<SystemLanguage, string> m_countryMap;

	public SelectTeamMenu() 
    {
        m_countryMap = new Dictionary<SystemLanguage, string>();

        m_countryMap.Add(SystemLanguage.Belarusian, "Belarus");
        m_countryMap.Add(SystemLanguage.Bulgarian, "Bulgaria");
        m_countryMap.Add(SystemLanguage.Chinese, "ChinaPR");
        m_countryMap.Add(SystemLanguage.SerboCroatian, "Croatia");
        m_countryMap.Add(SystemLanguage.Czech, "CzechRepublic");
        m_countryMap.Add(SystemLanguage.Danish, "Denmark");
        m_countryMap.Add(SystemLanguage.English, "England");
        m_countryMap.Add(SystemLanguage.Estonian, "Estonia");
        m_countryMap.Add(SystemLanguage.Faroese, "FaroeIslands");
        m_countryMap.Add(SystemLanguage.Finnish, "Finland");
        m_countryMap.Add(SystemLanguage.French, "France");
        m_countryMap.Add(SystemLanguage.German, "Germany");
        m_countryMap.Add(SystemLanguage.Greek, "Greece");
        m_countryMap.Add(SystemLanguage.Hebrew, "Israel");
        m_countryMap.Add(SystemLanguage.Hungarian, "Hungary");
        m_countryMap.Add(SystemLanguage.Icelandic, "Iceland");
        m_countryMap.Add(SystemLanguage.Indonesian, "Indonesia");
        m_countryMap.Add(SystemLanguage.Italian, "Italy");
        m_countryMap.Add(SystemLanguage.Japanese, "Japan");
        m_countryMap.Add(SystemLanguage.Korean, "SouthKorea");
        m_countryMap.Add(SystemLanguage.Latvian, "Latvia");
        m_countryMap.Add(SystemLanguage.Lithuanian, "Lithuania");
        m_countryMap.Add(SystemLanguage.Dutch, "Netherlands");
        m_countryMap.Add(SystemLanguage.Norwegian, "Norway");
        m_countryMap.Add(SystemLanguage.Polish, "Poland");
        m_countryMap.Add(SystemLanguage.Portuguese, "Portugal");
        m_countryMap.Add(SystemLanguage.Romanian, "Romania");
        m_countryMap.Add(SystemLanguage.Russian, "Russia");
        m_countryMap.Add(SystemLanguage.Arabic, "SaudiArabia");
        m_countryMap.Add(SystemLanguage.Slovak, "Slovakia");
        m_countryMap.Add(SystemLanguage.Slovenian, "Slovenia");
        m_countryMap.Add(SystemLanguage.Afrikaans, "SouthAfrica");
        m_countryMap.Add(SystemLanguage.Thai, "Thailand");
        m_countryMap.Add(SystemLanguage.Turkish, "Turkey");
        m_countryMap.Add(SystemLanguage.Ukrainian, "Ukraine");
        m_countryMap.Add(SystemLanguage.Vietnamese, "Vietnam");
        m_countryMap.Add(SystemLanguage.Spanish, "Spain");
        m_countryMap.Add(SystemLanguage.Swedish, "Sweden");
        m_countryMap.Add(SystemLanguage.Catalan, "Spain");
        m_countryMap.Add(SystemLanguage.Basque, "Spain");
	}
	
	/// <summary>
	/// Regions must be loaded before showSelectRegion indexes into them, and the list must exist
	/// before its position is recorded.
	/// </summary>
	public override void init()
	{
		base.init();
        App.instance.hideBanner();
		regions = TeamsStore.retrieveRegions();
		
		showSelectRegion();
		
		selectRegionPos = selectRegionItemList.transform.position;
	}
	
	public override System.Collections.IEnumerator tweenIn()
	{
		App.instance.hideBanner();
		tweening = true;

		// The region list jumps to a position derived from the right edge, then slides back to
		// selectRegionPos.
		selectRegionItemList.transform.position = TweenHelper.getTargetPosition
			(selectRegionItemList.transform.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X);

		GoTweenFlow flow = new GoTweenFlow();
		
		flow.insert(0, createPosTween(selectRegionItemList.transform, selectRegionPos));

		flow.play();
		
		while(flow.state != GoTweenState.Complete)
		{
			yield return null;
		}

		flow.destroy();
		tweening = false;
	}
	
	public override System.Collections.IEnumerator tweenOut()
	{
		tweening = true;
		
		GoTweenFlow flow = new GoTweenFlow();
		
		// The country list is tried first. Picking a region destroys the region list's GameObject
		// but leaves the reference in the field. Only one list is slid out, toward the left edge.
		if(selectCountryItemList != null)
		{
			flow.insert(0, createPosTween(selectCountryItemList.transform, TweenHelper.getTargetPosition
			                              (selectCountryItemList.transform.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X)));
		}
		else if (selectRegionItemList != null)
		{
			flow.insert(0, createPosTween(selectRegionItemList.transform, TweenHelper.getTargetPosition
				(selectRegionItemList.transform.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X)));
		}

		flow.play();
		
		while(flow.state != GoTweenState.Complete)
		{
			yield return null;
		}
		
		flow.destroy();
		tweening = false;
	}
	
	private void showSelectRegion()
	{
		selectRegionItemList = MenuManager.instance.instantiateItemList();
		selectRegionItemList.transform.parent = transform;
		string countryId;
		string regionId = null;
		// Example: with system language French, the map gives "France", and the first region id
		// returned for it is looked up in regions to preselect that entry. An unmapped language
		// leaves regionId null and the index at 0. A region id missing from regions makes IndexOf
		// return -1, which is passed on unchanged.
		if (m_countryMap.TryGetValue(Application.systemLanguage, out countryId))
		{
			regionId = TeamsStore.retrieveRegionByCountryId(countryId).FirstOrDefault();
		}
		int selectedIndex = 0;
		if (!string.IsNullOrEmpty(regionId))
		{
			selectedIndex = Array.IndexOf(regions, regionId);
		}
		selectRegionItemList.initRegions(regions, selectedIndex);
		
		selectRegionItemList.onClick += onSelectRegionButtonClicked;
		
		// Only one back handler is attached at a time. showSelectCountry removes this one before
		// adding its own, and onBackButtonClickedFromCountry removes that one before calling here
		// again.
		backButton.click += onBackButtonClickedFromRegion;
	}
	
	private void showSelectCountry()
	{
		selectCountryItemList = MenuManager.instance.instantiateItemList();
		selectCountryItemList.transform.parent = transform;

        string countryId;
        // For an unmapped language countryId stays null. IndexOf then returns -1, just as for an
        // id missing from countries, and that index goes to initCountries unchanged.
        m_countryMap.TryGetValue(Application.systemLanguage, out countryId);
        int selectedIndex = Array.IndexOf(countries, countryId);
		selectCountryItemList.initCountries(countries, selectedIndex);
		
		selectCountryItemList.onClick += onSelectCountryButtonClicked;
		
		backButton.click -= onBackButtonClickedFromRegion; 
		backButton.click += onBackButtonClickedFromCountry;
	}
	
	private void onSelectRegionButtonClicked(string id)
	{
		// The region list is destroyed before the country list is built, so only one list is on
		// screen.
		Destroy(selectRegionItemList.gameObject); 
		
		string eventName = "Country region chosen";
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("region", id);
		FlurryAnalytics.logEventWithParameters(eventName, parameters, false);
		
		// countries must be set before showSelectCountry indexes into it.
		countries = TeamsStore.retrieveCountriesByRegionId(id);
		
		showSelectCountry(); 
	}
	
	private void onSelectCountryButtonClicked(string id)
	{
		// The choice is saved locally first. The profile update uses the playerId and
		// avatarSelected already stored in settings.
		SettingsStore.storeSetting(SettingsIds.country, id);
		
		string eventName = "Country chosen";
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("country", id);
		FlurryAnalytics.logEventWithParameters(eventName, parameters, false);
		
		GarteNoLogin login = new GarteNoLogin();
		int playerId = SettingsStore.retrieveSetting<int>(SettingsIds.playerId);
		string avatarSelected = SettingsStore.retrieveSetting<string>(SettingsIds.avatarSelected);
		//send the player id, his country and his avatar to the server
		login.sendUpdateProfile(playerId, id, avatarSelected);
		
		App.instance.enterWorldDomMode();
	}
	
	private void onBackButtonClickedFromRegion()
	{
		App.instance.tweenBack();
	}
	
	private void onBackButtonClickedFromCountry()
	{
		// Nulling the field makes tweenOut fall back to the region list. showSelectRegion then
		// builds a fresh region list and reattaches the region back handler.
		Destroy(selectCountryItemList.gameObject);
		selectCountryItemList = null;
		
		backButton.click -= onBackButtonClickedFromCountry;
		
		showSelectRegion();
	}


}
