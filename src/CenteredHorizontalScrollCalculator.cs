/*
 * Specialises ScrollCalculator for item-by-item scrolling by shrinking the visible area to one
 * item's width, centred on the original area. During drag and free movement, checkItem turns the
 * position into a clamped item index and raises itemChanged when it changes, and the overrun
 * update eases slow content to the nearest item. minBased chooses whether positions are measured
 * from the content's min or max edge, and the item-position helpers use the formula that checkItem
 * inverts.
 */
using UnityEngine;

public class CenteredHorizontalScrollCalculator : ScrollCalculator
{
	float itemSize;
	bool minBased;

	/// <summary>
	/// Starts at int.MinValue so the first checkItem always sees a change and reports the initial
	/// item.
	/// </summary>
	public int currentItem = int.MinValue;

	public System.Action <int> itemChanged;

	public int itemsCount;

	public CenteredHorizontalScrollCalculator(float areaMin, float areaMax, float contentMin, float contentMax,float initialPosition,float itemSize, bool minBased) : base(areaMin,areaMax, contentMin, contentMax, initialPosition)
	{
		this.itemSize = itemSize;
		this.minBased = minBased;
		
		// Number of whole items the content spans; for example, content 0..1000 with itemSize 200
		// gives 5.
		itemsCount = Mathf.RoundToInt ((contentMax-contentMin)/itemSize);
 
		// Example: an area of 0..1000 with itemSize 200 becomes 400..600, so areaSize is 200.
		float middle = (areaMin+areaMax)*0.5f;

		this.areaMin = middle - (itemSize*0.5f);
		this.areaMax = middle + (itemSize*0.5f);

		areaSize = this.areaMax - this.areaMin;
	}

	public override void updateOverrun (float time)
	{
		base.updateOverrun (time);
		
		// Snapping starts only when speed is under 100 and the content reaches past both edges of
		// the item-wide area. Min-based example with areaMin 400, contentMin 0, itemSize 200 and
		// pos 130: round(-1.35) gives -1, so the target is 200, reached over a time of 0.35.
		if (Mathf.Abs (speed) < 100 && pos + contentMin <= areaMin && pos + contentMax >= areaMax) {
			//find nearest
			float xPos;
			
			if (minBased) {
				xPos = Mathf.Round((pos+contentMin - areaMin) / itemSize) * itemSize + areaMin - contentMin;
			} else {
				xPos = Mathf.Round((pos+contentMax - areaMax) / itemSize) * itemSize + areaMax - contentMax ;
			}
			
			if (xPos != pos) {
				scrollTo(xPos,Mathf.Abs(xPos - pos) / itemSize);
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
 
	void checkItem ()
	{
		int newItem;
		
		if (minBased) {
			// Inverse of itemPos: with areaMin 400, contentMin 0, itemSize 200 and pos 200 this
			// gives item 1. Results are clamped to 0..itemsCount-1, and with itemsCount 0 the two
			// clamps end at 0.
			newItem = Mathf.RoundToInt ((areaMin - pos-contentMin) / itemSize);
		} else {
			newItem = Mathf.RoundToInt((pos+contentMax - areaMax) / itemSize);
		}
				
   		if (newItem > itemsCount-1) {
   			newItem = itemsCount-1;
   		}

   		if (newItem < 0) {
   			newItem = 0;
   		}

   		if (newItem != currentItem) {
   			currentItem = newItem;

   			if (itemChanged != null) {
   				itemChanged (currentItem);
   			}
   		}
	}
 
	public void scrollToItem (int item, float time)
	{
		float targetPos;
		if (minBased) {
			targetPos = areaMin - contentMin - item * itemSize;
		} else {
			targetPos = item * itemSize + areaMax - contentMax; 
		}
		scrollTo (targetPos, time);
	}
	
	public void scrollToItemInstantly (int item)
	{
		float targetPos;
		if (minBased) {
			targetPos = areaMin - contentMin - item * itemSize;
		} else {
			targetPos = item * itemSize + areaMax - contentMax; 
		}
		scrollToInstantly (targetPos);
	}

	public float itemPos (int index)
	{
		float targetPos;
		if (minBased) {
			targetPos = areaMin - contentMin - index * itemSize;
		} else {
			targetPos = index * itemSize + areaMax - contentMax;
		}
		
		return targetPos;
	}

	public float itemPosY (int index)
	{
		float targetPos;
		if (minBased) {
			targetPos = areaMin - contentMin - index * itemSize;
		} else {
			targetPos = index * itemSize + areaMax - contentMax;
		}

		if (targetPos != 0) {
			// Scales the item position so that one item's width maps to 360; for example,
			// targetPos 200 with itemSize 200 gives 360.
			return targetPos / itemSize * 360;
		}

		return 0f;
	}

}
