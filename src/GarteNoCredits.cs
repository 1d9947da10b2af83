/*
 * Builds a scrolling credits screen and hides it. init reads the credits copy, splits it on
 * newlines, creates a Scroll child under this menu, fills it with one list item per line, and then
 * deactivates the menu. setActive depends on the GameObject cached at the end of init, so init
 * must run first.
 */
using System;

using UnityEngine;

public class GarteNoCredits : Menu
{
	public TextMesh title;
	
	Scroll scrollPane;
	GameObject cachedGameObject;
	
	float sizey = 125;
	float listSizeY = 1450;
	float listTop = 700;
	
	public GarteNoCredits()
	{
	}

	public override void init()
	{
		base.init();
		
		title.text = StringsStore.retrieve(StringIds.credits);
		
		string[] copyLines = StringsStore.retrieve(StringIds.creditsCopy).Split('\n');
		
		// The content rect holds one 125-unit row per line and extends down from the pane's
		// origin. For example, 10 lines give a rect 1250 high that runs from y -1250 to 0.
		Rect scrollRect = new Rect(-Dimensions.screenWidth * .5f, -sizey * copyLines.Length, Dimensions.screenWidth, sizey * copyLines.Length);
		// The mask window is 1450 high and runs from 700 - 1450 = -750 up to 700, so its top lines
		// up with listTop.
		Rect maskRect = new Rect(-Dimensions.screenWidth * .5f, listTop - listSizeY, Dimensions.screenWidth, listSizeY);
		
		scrollPane = new GameObject("scroll").AddComponent<Scroll>();
		scrollPane.transform.parent = transform;
		scrollPane.transform.localPosition = new Vector3(0, listTop, 0);
		
		scrollPane.init(scrollPane.gameObject, scrollRect, maskRect);
		
		for (int i = 0; i < copyLines.Length; i++)
		{
			CreditsListItem item = MenuManager.instance.instantiateCreditsListItem();
			item.init(copyLines[i]);
			item.transform.parent = scrollPane.transform;
			item.transform.localPosition = new Vector3(0, -(i + .5f) * sizey, -.5f);
		}

		cachedGameObject = gameObject;
		cachedGameObject.SetActive(false);
	}
	
	public override void setActive(bool isActive)
	{
		cachedGameObject.SetActive(isActive);
	}	    
	
	public Action onBackButtonClick
	{
		set{backButton.click = value;}
		get{return backButton.click;}
	}
}
