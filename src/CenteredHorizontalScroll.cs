/*
 * Wraps the base Scroll so that, for Direction.X, horizontal movement is driven by a
 * CenteredHorizontalScrollCalculator that snaps to fixed-size items, while Direction.Y falls back
 * to a plain ScrollCalculator. Either init overload stores direction and size before calling the
 * base init, since newScrollCalculatorX reads both fields when it builds the calculator. The
 * calculator's itemChanged is forwarded through dispatchItemChanged to this class's itemChanged,
 * and that link is removed whenever a calculator is replaced or cleared. Item queries and scroll
 * requests go to the calculator, and they do nothing or return 0 when there is no calculator or
 * the direction is Y.
 */
using System;
using UnityEngine;

public class CenteredHorizontalScroll : Scroll
{
	public enum Direction
	{
		X,
		Y
	};

	/// <summary>
	/// Width of one item in content units; it only reaches a calculator when newScrollCalculatorX
	/// builds one, so changing it later has no effect until a new calculator is made.
	/// </summary>
	public float size;
	
	public Action <int> itemChanged;

	public Direction direction;

	/// <summary>
	/// Returns 0 until a calculator exists, and also for Y direction, where the X calculator is a
	/// plain ScrollCalculator.
	/// </summary>
	public int currentItem
	{ get {
			if (direction == Direction.X && scrollCalculatorX != null) {
				return (scrollCalculatorX as CenteredHorizontalScrollCalculator).currentItem;
			}
		
			return 0;
		}
	}

	/// <summary>
	/// X is the scroll position that lines the current item up with the calculator's centred area;
	/// Y and Z are 0, and X also stays 0 without a Direction.X calculator.
	/// </summary>
	public Vector3 currentItemPos
	{ get {
			float x = 0;
		
			if (direction == Direction.X && scrollCalculatorX != null) {
				x = (scrollCalculatorX as CenteredHorizontalScrollCalculator).itemPos (currentItem);
			}
		
			return new Vector3 (x, 0f, 0f);
		}
	}

	/// <summary>
	/// Horizontal scrolling is requested and vertical scrolling refused, whichever direction is
	/// set.
	/// </summary>
	protected override bool scrollXRequired ()
	{
		return true;
	}

	protected override bool scrollYRequired ()
	{
		return false;
	}

	public void init (BoxCollider contentArea, BoxCollider draggableArea, Direction direction, float size)
	{
		this.direction = direction;
		this.size = size;

		init (contentArea, draggableArea);
	}

	public void init (GameObject content, Rect contentRect, Rect draggableRect, Direction direction, float size)
	{
		this.direction = direction;
		this.size = size;

		init (content, contentRect, draggableRect);
	}

	protected override void nullScrollCalculatorX ()
	{
		if (direction == Direction.X) {
			if (scrollCalculatorX != null) {
				(scrollCalculatorX as CenteredHorizontalScrollCalculator).itemChanged -= dispatchItemChanged;
			}
		}

		scrollCalculatorX = null;
	}
	
	protected override void nullScrollCalculatorY ()
	{
		if (direction == Direction.Y) {
			if (scrollCalculatorY != null) {
				(scrollCalculatorY as CenteredHorizontalScrollCalculator).itemChanged -= dispatchItemChanged;
			}
		}

		scrollCalculatorY = null;
	}

	/// <summary>
	/// The old calculator's event is removed before it is replaced, so a discarded calculator can
	/// no longer raise itemChanged here; the new one starts from the current xPos and is always
	/// min-based.
	/// </summary>
	protected override void newScrollCalculatorX ()
	{
		if (direction == Direction.X) {
			if (scrollCalculatorX != null) {
				(scrollCalculatorX as CenteredHorizontalScrollCalculator).itemChanged -= dispatchItemChanged;
			}

			var centeredHorizontalScrollCalculator = new CenteredHorizontalScrollCalculator (draggableRect.xMin, draggableRect.xMax, contentRect.xMin, contentRect.xMax, xPos, size, true);
			centeredHorizontalScrollCalculator.itemChanged += dispatchItemChanged;
			scrollCalculatorX = centeredHorizontalScrollCalculator;
			
		} else {
			scrollCalculatorX = new ScrollCalculator (draggableRect.xMin, draggableRect.xMax, contentRect.xMin, contentRect.xMax, xPos);
		}
	}
	
	public void scrollToItem (int item, float time)
	{
		if (direction == Direction.X) {
			if (scrollCalculatorX != null) {
				(scrollCalculatorX as CenteredHorizontalScrollCalculator).scrollToItem (item, time);
			}
		} 
	}
	
	/// <summary>
	/// Unlike scrollToItem, this jump is immediate, so xPos is copied back from the calculator's
	/// pos straight away.
	/// </summary>
	public void scrollToItemInstantly (int item)
	{
		if (direction == Direction.X) {
			if (scrollCalculatorX != null) {
				(scrollCalculatorX as CenteredHorizontalScrollCalculator).scrollToItemInstantly (item);
				xPos = scrollCalculatorX.pos;
				
			} 
		}
	}

	#region Events

	void dispatchItemChanged (int item)
	{
		if (itemChanged != null) {
			itemChanged (item);
		}
	}

	#endregion
}
