/*
 * Sets up the main settings-style menu. It labels seven buttons with localised strings, shows the
 * version and build number, and exposes each button's click action as a property so a controller
 * can wire navigation. Unlike the submenus, init does not deactivate this menu. setActive toggles
 * the GameObject cached in init, so it must not be called before init.
 */
using System;
using UnityEngine;

public class GarteNoMain : Menu
{
	public Button aboutUsButton;
	public Button disclaimerButton;
	public Button helpButton;
	public Button moreGamesButton;
	public Button howToButton;
	public Button changeCountryButton;
	public Button changeFanTeamButton;

	public TextMesh versionText;

	GameObject cachedGameObject;
	
	public GarteNoMain()
	{
	}

	public override void init()
	{
		base.init();

		aboutUsButton.setText(StringsStore.retrieve(StringIds.credits));
		disclaimerButton.setText(StringsStore.retrieve(StringIds.disclaimer));
		helpButton.setText(StringsStore.retrieve(StringIds.support));
		moreGamesButton.setText(StringsStore.retrieve(StringIds.moreGames));
		howToButton.setText(StringsStore.retrieve(StringIds.howTo));
		changeCountryButton.setText(StringsStore.retrieve(StringIds.changeCountry));
		changeFanTeamButton.setText(StringsStore.retrieve(StringIds.changeFanTeam));


		// For example, version 1.2 with build 34 displays as "v1.2 b34".
		versionText.text = "v" + AppConfig.version + " b" + AppConfig.buildNumber;

		cachedGameObject = gameObject;
	}
	
	public override void setActive(bool isActive)
	{
		cachedGameObject.SetActive(isActive);
	}	    
	
	/// <summary>
	/// These setters assign the button's click delegate outright, so they replace any handler
	/// already attached rather than adding to it.
	/// </summary>
	public Action onAboutUsButtonClick
	{
		set{aboutUsButton.click = value;}
		get{return aboutUsButton.click;}
	}

	public Action onDisclaimerButtonClick
	{
		set{disclaimerButton.click = value;}
		get{return disclaimerButton.click;}
	}
	
	public Action onHelpButtonClick
	{
		set{helpButton.click = value;}
		get{return helpButton.click;}
	}

	public Action onMoreGamesButtonClick
	{
		set{moreGamesButton.click = value;}
		get{return moreGamesButton.click;}
	}

	public Action onHowToButtonClick
	{
		set{howToButton.click = value;}
		get{return howToButton.click;}
	}

	public Action onChangeCountryButtonClick
	{
		set{changeCountryButton.click = value;}
		get{return changeCountryButton.click;}
	}

	public Action onChangeFanTeamButtonClick
	{
		set{changeFanTeamButton.click = value;}
		get{return changeFanTeamButton.click;}
	}

	/// <summary>
	/// backButton is not declared here. It is reached through the Menu base class, the same as in
	/// the other menus.
	/// </summary>
	public Action onBackButtonClick
	{
		set{backButton.click = value;}
		get{return backButton.click;}
	}
}
