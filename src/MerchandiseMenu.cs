/*
 * Builds the grid once in init and afterwards only slides it: init reads the comma-separated
 * unlocked keys, hangs a Scroll under itemBox at listTop, lays out one MerchandiseItem per key
 * three to a row, and counts unlocked items for the stats label. It then records where itemBox
 * rests, and tweenIn and tweenOut move the box between the screen bottom and that spot, with
 * tweening set so the back button is ignored mid-slide.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Fan challenge merchandise: every item of MerchandiseManager in a scrolling grid, unlocked ones
/// in the fan team's colours and the rest blank. Tapping an item opens its info panel.
/// </summary>
public class MerchandiseMenu : Menu
{
	const int COLUMNS = 3;

	public Transform itemBox;
	public TextMesh title;
	public TextMesh merchStats;
	public MerchandiseItemInfoPanel infoPanel;

	Scroll scrollPane;
	Vector3 itemBoxPos;

	float cellSize = 330f;
	float listSizeY = 1000f;
	float listTop = 500f;

	public override void init()
	{
		base.init();
		infoPanel.gameObject.SetActive(false);
		title.text = StringsStore.retrieve("fcMerchandise");
		backButton.click += onBackButtonClicked;

		// The keys unlocked, as the fixture hub stored them.
		string unlockedSetting = SettingsStore.retrieveSetting<string>(SettingsIds.fcUnlockedMerchandise);
		// With no setting stored yet the list is empty, so every item shows as locked.
		List<string> unlocked = new List<string>(unlockedSetting == null ? new string[0] : unlockedSetting.Split(','));
		FanTeam team = SettingsStore.retrieveFanTeam();
		// The poster is what the fixture hub shows before anything is unlocked; it is not one to unlock.
		MerchandiseManager.MerchKey[] keys = Array.FindAll(MerchandiseManager.instance.merchandiseKeys, k => k != MerchandiseManager.MerchKey.merchPoster);
		int numUnlocked = 0;

		// Rows round up: 7 keys give (7 + 2) / 3 = 3 rows, so viewRect reaches 3 * 330 = 990 units
		// down from the scroll's origin.
		int rows = (keys.Length + COLUMNS - 1) / COLUMNS;
		Rect viewRect = new Rect(-Dimensions.screenWidth * .5f, -cellSize * rows, Dimensions.screenWidth, cellSize * rows);
		Rect clipRect = new Rect(-Dimensions.screenWidth * .5f, listTop - listSizeY, Dimensions.screenWidth, listSizeY);
		scrollPane = new GameObject("scroll").AddComponent<Scroll>();
		scrollPane.transform.parent = itemBox;
		scrollPane.transform.localPosition = new Vector3(0f, listTop, 0f);
		scrollPane.init(scrollPane.gameObject, viewRect, clipRect);

		for (int i = 0; i < keys.Length; i++)
		{
			// Unlocks are matched on the MerchKey member's name, so renaming a member would relock
			// that item for players who already have it.
			string key = keys[i].ToString();
			bool isUnlocked = unlocked.Contains(key);
			if (isUnlocked)
			{
				numUnlocked++;
			}

			MerchandiseItem item = MerchandiseManager.instance.createMerchItemForKey(key);
			item.initClickable(team, isUnlocked, key, infoPanel);
			item.transform.parent = scrollPane.transform;
			// Columns centre on x 0 and rows hang below the scroll's top: item 4 is column 1, row
			// 1, so x = (1 - 1) * 330 = 0 and y = -(1 + .5) * 330 = -495.
			item.transform.localPosition = new Vector3((i % COLUMNS - (COLUMNS - 1) * .5f) * cellSize, -(i / COLUMNS + .5f) * cellSize, -.5f);
		}

		merchStats.text = numUnlocked + " / " + keys.Length;
		// Read after layout and before tweenIn first moves the box; tweenIn slides the box back to
		// this position.
		itemBoxPos = itemBox.position;
	}

	void onBackButtonClicked()
	{
		if (!tweening)
		{
			App.instance.tweenBack();
		}
	}

	public override IEnumerator tweenIn()
	{
		tweening = true;
		itemBox.position = TweenHelper.getTargetPosition(itemBox.position, TweenHelper.instance.bottom, TweenHelper.TargetType.JUST_Y);

		GoTweenFlow flow = new GoTweenFlow();
		flow.insert(0, createPosTween(itemBox, itemBoxPos));
		flow.play();
		while (flow.state != GoTweenState.Complete)
		{
			yield return null;
		}
		flow.destroy();

		tweening = false;
	}

	public override IEnumerator tweenOut()
	{
		tweening = true;
		infoPanel.gameObject.SetActive(false);

		GoTweenFlow flow = new GoTweenFlow();
		flow.insert(0, createPosTween(itemBox, TweenHelper.getTargetPosition(itemBox.position, TweenHelper.instance.bottom, TweenHelper.TargetType.JUST_Y)));
		flow.play();
		while (flow.state != GoTweenState.Complete)
		{
			yield return null;
		}
		flow.destroy();

		tweening = false;
	}
}
