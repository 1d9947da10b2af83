/*
 * Shows a centred, snapping picker for regions or countries, with a select button. The public init
 * variants store the item names, build a CenteredScroll sized to them, place one list item per
 * name, and jump to the selected entry. Each time the scroll reports a new centred index, the
 * matching name is remembered, and the select button passes that name to onClick.
 */
using System;
using System.Resources;
using UnityEngine;

public class ItemList : MonoBehaviour
{
	public Action<string> onClick;
	public TextMesh title;

	public Button button;

	string currentItem;
	string[] items;

	float sizey = 125;
	int boxSizeY = 875;
	float width = 2048;

	CenteredScroll scrollPane;
	Rect draggableRect;
	
	public void initRegions(string[] items, int selected)
	{
		title.text = StringsStore.retrieve(StringIds.selectRegion);
		// items must be set before init, because init sizes the scroll content from items.Length.
		this.items = items;

		init();
		
		for (int i = 0; i < items.Length; i++)
		{
			RegionListItem item = MenuManager.instance.instantiateRegionListItem();
			item.init(items[i]);
			item.transform.parent = scrollPane.transform;
			// Rows are stacked upward with item 0 at the top. With 3 items, item 0 is at y 312.5
			// and item 2 is at 62.5.
			item.transform.localPosition = new Vector3(0, (items.Length - i - .5f) * sizey, -.5f);
		}

		scrollPane.scrollToItemInstantly(selected);
	}
	
	public void initCountries(string[] items, int selected)
	{
		title.text = StringsStore.retrieve(StringIds.selectCountry);
		this.items = items;
		
		init();
		
		for (int i = 0; i < items.Length; i++)
		{
			CountryListItem item = MenuManager.instance.instantiateCountryListItem();
			// Countries get draggableRect, so init must already have set it before this call.
			item.init(items[i], items[i], draggableRect);
			item.transform.parent = scrollPane.transform;
			item.transform.localPosition = new Vector3(0, (items.Length - i - .5f) * sizey, -.5f);
		}

		scrollPane.scrollToItemInstantly(selected);
	}

	void init()
	{
		Rect scrollRect = new Rect(-width * .5f, 0, width, sizey * items.Length);
		// The drag area is centred on the pane: 875 high, from y -437.5 to 437.5.
		draggableRect = new Rect(-width * .5f, -boxSizeY * .5f, width, boxSizeY);
		
		scrollPane = new GameObject("scroll").AddComponent<CenteredScroll>();
		scrollPane.transform.parent = transform;
		
		scrollPane.init(scrollPane.gameObject, scrollRect, draggableRect, CenteredScroll.Direction.Y, sizey);			

		button.setText(StringsStore.retrieve(StringIds.select));			

		// These subscriptions use +=, so each init call adds another pair of handlers to this
		// button.
		scrollPane.itemChanged += onItemChanged;			
		button.click += onButtonClicked;
	}
	
	void onItemChanged(int index)
	{
		// currentItem is set only here. Until the scroll raises itemChanged, onClick receives
		// null.
		currentItem = items[index];
	}
	
	void onButtonClicked()
	{
		if(onClick != null) 
		{
			onClick(currentItem);
		}
	}
}
