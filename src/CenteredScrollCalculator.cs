/*
 * Extends the scroll physics so motion settles on a grid of equal items, judged in a one-item
 * window at the middle of the area. After each drag or free-motion step it works out the item
 * under that window and fires itemChanged when it changes. Once free motion slows, updateOverrun
 * starts a short eased scroll to the nearest grid position. minBased picks whether items are
 * counted from the content's min or max edge.
 */
using UnityEngine;
using System;

public class CenteredScrollCalculator : ScrollCalculator
{
	private float itemSize;
	private bool minBased;
	
	public Action<int> itemChanged;
	
	public int itemsCount;
	public int currentItem = int.MinValue;
	
	public CenteredScrollCalculator(float areaMin, float areaMax, float contentMin, float contentMax, float initialPosition,
	float itemSize, bool minBased) : base(areaMin, areaMax, contentMin, contentMax, initialPosition)
	{
		this.itemSize = itemSize;
		this.minBased = minBased;
		// Example: content 1000 long with items of 100 gives 10 items.
		itemsCount = Mathf.RoundToInt((contentMax - contentMin) / itemSize);
		
		// Narrows the area to one item around its middle: 0 to 400 with items of 100 becomes 150
		// to 250, so the base's edge rules let each end item reach the centre.
		float middle = (areaMin + areaMax) * 0.5f;
		this.areaMin = middle - itemSize * 0.5f;
		this.areaMax = middle + itemSize * 0.5f;
		areaSize = this.areaMax - this.areaMin;
	}
	
	public override void updateOverrun(float time)
	{
		base.updateOverrun(time);
		
		// Snaps only below speed 100 with the content covering the window; the move takes one
		// second per item of distance, e.g. 30 off with items of 100 takes 0.3 s. While it runs
		// the base calls updateMove instead, so this is not re-triggered.
		if(Mathf.Abs(speed) < 100 && pos + contentMin <= areaMin && pos + contentMax >= areaMax)
		{
			float newPos;
			if(minBased)
			{
				newPos = Mathf.Round((pos + contentMin - areaMin) / itemSize) * itemSize + areaMin - contentMin;
			}
			else
			{
				newPos = Mathf.Round((pos + contentMax - areaMax) / itemSize) * itemSize + areaMax - contentMax;
			}
			if(newPos != pos)
			{
				scrollTo(newPos, Mathf.Abs(newPos - pos) / itemSize);
			}
		}
	}
	
	public override void updateDrag(float time, float distance)
	{
		base.updateDrag(time, distance);
		
		checkItem();
	}
	
	public override void updateNoDrag(float time)
	{
		base.updateNoDrag(time);
		
		checkItem();
	}
	
	/// <summary>
	/// Example, min-based: areaMin 150, contentMin 0, pos -50 gives (150 + 50) / 100 = 2. The
	/// result is clamped to 0..itemsCount-1, and since currentItem starts at int.MinValue the first
	/// call always fires.
	/// </summary>
	private void checkItem()
	{
		int newItem;
		if(minBased)
		{
			newItem = Mathf.RoundToInt((areaMin - pos - contentMin) / itemSize);
		}
		else
		{
			newItem = Mathf.RoundToInt((pos + contentMax - areaMax) / itemSize);
		}
		if(newItem > itemsCount - 1)
		{
			newItem = itemsCount - 1;
		}
		if(newItem < 0)
		{
			newItem = 0;
		}
		if(newItem != currentItem)
		{
			currentItem = newItem;
			if(itemChanged != null)
			{
				itemChanged(currentItem);
			}
		}
	}
	
	public void scrollToItem(int item, float time)
	{
		float newPos;
		if(minBased)
		{
			newPos = areaMin - contentMin - item * itemSize;
		}
		else
		{
			newPos = item * itemSize + areaMax - contentMax;
		}
		scrollTo(newPos, time);
	}
	
	public void scrollToItemInstantly(int item)
	{
		float newPos;
		if(minBased)
		{
			newPos = areaMin - contentMin - item * itemSize;
		}
		else
		{
			newPos = item * itemSize + areaMax - contentMax;
		}
		scrollToInstantly(newPos);
	}
	
	/// <summary>
	/// Example: pos 50 with items of 100 returns 180.
	/// </summary>
	public override float posY
	{
		get
		{
			if(pos != 0)
			{
				return pos / itemSize * 360;
			}
			return 0f;
		}
	}
	
	public float itemPos(int index)
	{
		float pos;
		if(minBased)
		{
			pos = areaMin - contentMin - index * itemSize;
		}
		else
		{
			pos = index * itemSize + areaMax - contentMax;
		}
		return pos;
	}
	
	public float itemPosY(int index)
	{
		float pos;
		if(minBased)
		{
			pos = areaMin - contentMin - index * itemSize;
		}
		else
		{
			pos = index * itemSize + areaMax - contentMax;
		}
		if(pos != 0)
		{
			return pos / itemSize * 360;
		}
		return 0f;
	}
}
