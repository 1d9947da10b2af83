/*
 * Applies grid-snapping scroll physics like the centred calculator, with items always counted from
 * the content's max edge: item 0 is where that edge meets the one-item window in the middle of the
 * area. checkItem reports the index under that window after every step, and slow free motion is
 * eased to the nearest grid position.
 */
using UnityEngine;
using System;

public class TopScrollCalculator : ScrollCalculator
{
	private float itemSize;
	
	public Action<int> itemChanged;
	
	public int itemsCount;
	public int currentItem = int.MinValue;
	
	public TopScrollCalculator(float areaMin, float areaMax, float contentMin, float contentMax, float initialPosition,
	float itemSize) : base(areaMin, areaMax, contentMin, contentMax, initialPosition)
	{
		this.itemSize = itemSize;
		itemsCount = Mathf.RoundToInt((contentMax - contentMin) / itemSize);
		
		float middle = (areaMin + areaMax) * 0.5f;
		this.areaMin = middle - itemSize * 0.5f;
		this.areaMax = middle + itemSize * 0.5f;
		areaSize = this.areaMax - this.areaMin;
	}
	
	public override void updateOverrun(float time)
	{
		base.updateOverrun(time);
		
		if(Mathf.Abs(speed) < 100 && pos + contentMin <= areaMin && pos + contentMax >= areaMax)
		{
			float newPos;
			newPos = Mathf.Round((pos + contentMax - areaMax) / itemSize) * itemSize + areaMax - contentMax;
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
	
	private void checkItem()
	{
		// Example: areaMax 250, contentMax 1000 and pos -550 give (-550 + 1000 - 250) / 100 = 2.
		// The index is clamped to 0..itemsCount-1, and since currentItem starts at int.MinValue
		// the first call always fires.
		int newItem = Mathf.RoundToInt((pos + contentMax - areaMax) / itemSize);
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
		// The same position as itemPos, the one snapping and checkItem use for this item.
		scrollTo(itemPos(item), time);
	}
	
	public void scrollToItemInstantly(int item)
	{
		scrollToInstantly(itemPos(item));
	}
	
	public float itemPos(int index)
	{
		return index * itemSize + areaMax - contentMax;
	}
	
	public float itemPosY(int index)
	{
		float pos = index * itemSize + areaMax - contentMax;
		// Example: pos 50 with items of 100 returns 180.
		if(pos != 0)
		{
			return pos / itemSize * 360;
		}
		return 0f;
	}
}
