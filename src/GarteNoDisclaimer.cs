/*
 * Builds a scrolling disclaimer screen in the same way as the credits: it splits the disclaimer
 * message into lines, puts one item per 75-unit row inside a Scroll child, and hides the menu.
 * Here base.init runs only after the list exists, and the GameObject cached at the end of init is
 * what setActive toggles.
 */
using System;

using UnityEngine;

public class GarteNoDisclaimer : Menu
{
	public TextMesh title;

	Scroll scrollPane;
	GameObject cachedGameObject;
	
	float sizey = 75;
	float listSizeY = 1450;
	float listTop = 700;
	
	public GarteNoDisclaimer()
	{
	}

	public override void init()
	{
		title.text = StringsStore.retrieve(StringIds.disclaimer);

		string[] copyLines = StringsStore.retrieve(StringIds.disclaimerMessage).Split('\n');

		// The content height is 75 per line. For example, 20 lines give a rect from y -1500 to 0.
		Rect scrollRect = new Rect(-Dimensions.screenWidth * .5f, -sizey * copyLines.Length, Dimensions.screenWidth, sizey * copyLines.Length);
		Rect maskRect = new Rect(-Dimensions.screenWidth * .5f, listTop - listSizeY, Dimensions.screenWidth, listSizeY);

		scrollPane = new GameObject("scroll").AddComponent<Scroll>();
		scrollPane.transform.parent = transform;
		scrollPane.transform.localPosition = new Vector3(0, listTop, 0);

		scrollPane.init(scrollPane.gameObject, scrollRect, maskRect);
		
		for (int i = 0; i < copyLines.Length; i++)
		{
			DisclaimerListItem item = MenuManager.instance.instantiateDisclaimerListItem();
			item.init(copyLines[i]);
			item.transform.parent = scrollPane.transform;
			item.transform.localPosition = new Vector3(0, -(i + .5f) * sizey, -.5f);
		}

		base.init();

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
