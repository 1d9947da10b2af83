/*
 * Shows a paged how-to screen. init fills three text meshes, shows only the first page, and hooks
 * the next and back buttons. Next cycles through the pages, and back forwards to whatever action
 * is in onBackButtonClick.
 */
using System;
using System.Resources;

using UnityEngine;

public class GarteNoHowTo : Menu
{
	public Action onBackButtonClick;
	public TextMesh[] text;
	public GameObject[] pages;
	public Button nextButton;

	GameObject cachedGameObject;

	int index;
	
	public GarteNoHowTo()
	{
	}

	public override void init()
	{
		base.init();

		nextButton.setText(StringsStore.retrieve(StringIds.next));

		cachedGameObject = gameObject;
		cachedGameObject.SetActive(false);

		// The code indexes text and pages directly at 0 to 2, so both arrays need at least three
		// entries.
		index = 0;
		text[0].text = StringsStore.retrieve(StringIds.howtoCopy1);
		text[1].text = StringsStore.retrieve(StringIds.howtoCopy2);
		text[2].text = StringsStore.retrieve(StringIds.howtoCopy3);

		pages[0].SetActive(true);
		pages[1].SetActive(false);
		pages[2].SetActive(false);

		nextButton.click += onNextButtonClicked;
		backButton.click += onBackButtonClicked;
	}
	
	public override void setActive(bool isActive)
	{
		cachedGameObject.SetActive(isActive);
	}

	void onNextButtonClicked()
	{
		pages[index].SetActive(false);

		index++;

		// Wraps past the last page back to the first. With three pages, index goes 0, 1, 2, 0.
		if(index >= pages.Length)
		{
			index = 0;
		}

		pages[index].SetActive(true);
	}

	void onBackButtonClicked()
	{
		// When no back handler is assigned, the click does nothing.
		if(onBackButtonClick != null)
		{
			onBackButtonClick();
		}
	}
}
