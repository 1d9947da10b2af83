/*
 * Scrolls content along one chosen axis in steps of a fixed item size, as the centred variant
 * does, but always counts items from the content's max edge. The chosen axis gets a
 * TopScrollCalculator whose itemChanged reaches this class's itemChanged through
 * dispatchItemChanged, and the base Scroll drives it each frame. direction and size must be set
 * before the base init, whose setup reads them through the overrides.
 */
using UnityEngine;
using System;

public class TopScroll : Scroll
{
	public enum Direction
	{
		X, Y
	}
	
	public float size;
	public Direction direction;
	
	public Action<int> itemChanged;
	
	/// <summary>
	/// Returns 0 before init or when the calculator for the chosen axis is gone; the cast assumes
	/// direction has not changed since that calculator was built.
	/// </summary>
	public int currentItem
	{
		get
		{
			if(direction == Direction.X && scrollCalculatorX != null)
			{
				return ((TopScrollCalculator)scrollCalculatorX).currentItem;
			}
			else if(direction == Direction.Y && scrollCalculatorY != null)
			{
				return ((TopScrollCalculator)scrollCalculatorY).currentItem;
			}
			return 0;
		}
	}
	
	/// <summary>
	/// For X, y is itemPosY, which equals the X calculator's posY at that item, as the base Update
	/// applies it.
	/// </summary>
	public Vector3 currentItemPos
	{
		get
		{
			float x = 0;
			float y = 0;
			if(direction == Direction.X && scrollCalculatorX != null)
			{
				x = ((TopScrollCalculator)scrollCalculatorX).itemPos(currentItem);
				y = ((TopScrollCalculator)scrollCalculatorX).itemPosY(currentItem);
			}
			else if(direction == Direction.Y && scrollCalculatorY != null)
			{
				y = ((TopScrollCalculator)scrollCalculatorY).itemPos(currentItem);
			}
			return new Vector3(x, y, 0);
		}
	}
	
	/// <summary>
	/// Only the chosen axis scrolls, whatever the rect sizes.
	/// </summary>
	protected override bool scrollXRequired()
	{
		return direction == Direction.X;
	}
	
	protected override bool scrollYRequired()
	{
		return direction == Direction.Y;
	}
	
	public void init(BoxCollider contentArea, BoxCollider draggableArea, Direction direction, float size)
	{
		this.direction = direction;
		this.size = size;
		
		init(contentArea, draggableArea);
	}
	
	public void init(GameObject content, Rect contentRect, Rect draggableRect, Direction direction, float size)
	{
		this.direction = direction;
		this.size = size;
		
		init(content, contentRect, draggableRect);
	}
	
	/// <summary>
	/// Removes the handler before the calculator is dropped, so it keeps no reference to this
	/// object.
	/// </summary>
	protected override void nullScrollCalculatorX()
	{
		if(direction == Direction.X && scrollCalculatorX != null)
		{
			((TopScrollCalculator)scrollCalculatorX).itemChanged -= dispatchItemChanged;
		}
		scrollCalculatorX = null;
	}
	
	protected override void nullScrollCalculatorY()
	{
		if(direction == Direction.Y && scrollCalculatorY != null)
		{
			((TopScrollCalculator)scrollCalculatorY).itemChanged -= dispatchItemChanged;
		}
		scrollCalculatorY = null;
	}
	
	/// <summary>
	/// Runs again on each content rect reset; the old handler is removed before a new calculator is
	/// built from the current rects, position and item size.
	/// </summary>
	protected override void newScrollCalculatorX()
	{
		if(direction == Direction.X && scrollCalculatorX != null)
		{
			((TopScrollCalculator)scrollCalculatorX).itemChanged -= dispatchItemChanged;
		}
		if(direction == Direction.X)
		{
			TopScrollCalculator calculator = new TopScrollCalculator(draggableRect.xMin, draggableRect.xMax,
			contentRect.xMin, contentRect.xMax, xPos, size);
			calculator.itemChanged += dispatchItemChanged;
			scrollCalculatorX = calculator;
		}
		else
		{
			scrollCalculatorX = new ScrollCalculator(draggableRect.xMin, draggableRect.xMax,
			contentRect.xMin, contentRect.xMax, xPos);
		}
	}
	
	protected override void newScrollCalculatorY()
	{
		if(direction == Direction.Y && scrollCalculatorY != null)
		{
			((TopScrollCalculator)scrollCalculatorY).itemChanged -= dispatchItemChanged;
		}
		if(direction == Direction.Y)
		{
			TopScrollCalculator calculator = new TopScrollCalculator(draggableRect.yMin, draggableRect.yMax,
			contentRect.yMin, contentRect.yMax, yPos, size);
			calculator.itemChanged += dispatchItemChanged;
			scrollCalculatorY = calculator;
		}
		else
		{
			scrollCalculatorY = new ScrollCalculator(draggableRect.yMin, draggableRect.yMax,
			contentRect.yMin, contentRect.yMax, yPos);
		}
	}
	
	public void scrollToItem(int item, float time)
	{
		if(direction == Direction.X && scrollCalculatorX != null)
		{
			((TopScrollCalculator)scrollCalculatorX).scrollToItem(item, time);
		}
		else if(direction == Direction.Y && scrollCalculatorY != null)
		{
			((TopScrollCalculator)scrollCalculatorY).scrollToItem(item, time);
		}
	}
	
	/// <summary>
	/// Writes the new position to the content at once instead of leaving it to Update; for X it
	/// also sets Y from posY.
	/// </summary>
	public void scrollToItemInstantly(int item)
	{
		if(direction == Direction.X && scrollCalculatorX != null)
		{
			((TopScrollCalculator)scrollCalculatorX).scrollToItemInstantly(item);
			xPos = scrollCalculatorX.pos;
			yPos = scrollCalculatorX.posY;
		}
		else if(direction == Direction.Y && scrollCalculatorY != null)
		{
			((TopScrollCalculator)scrollCalculatorY).scrollToItemInstantly(item);
			yPos = scrollCalculatorY.pos;
		}
	}
	
	private void dispatchItemChanged(int item)
	{
		if(itemChanged != null)
		{
			itemChanged(item);
		}
	}
}
