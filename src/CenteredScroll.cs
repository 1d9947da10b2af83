/*
 * Scrolls content along one chosen axis in steps of a fixed item size, keeping one item centred
 * and reporting which item that is. The chosen axis gets a CenteredScrollCalculator whose
 * itemChanged reaches this class's itemChanged through dispatchItemChanged, and the base Scroll
 * drives it each frame. direction and size must be set before the base init, whose setup reads
 * them through the overrides.
 */
using UnityEngine;
using System;

public class CenteredScroll : Scroll
{
	public enum Direction
	{
		X, Y
	}
	
	public float size;
	public Direction direction;
	
	/// <summary>
	/// Raised with the new index whenever the centred item changes, including on the first frame
	/// the calculator is updated.
	/// </summary>
	public Action<int> itemChanged;
	
	/// <summary>
	/// Returns 0 before init or when the calculator for the chosen axis is gone. The cast relies on
	/// direction being unchanged since that calculator was built.
	/// </summary>
	public int currentItem
	{
		get
		{
			if(direction == Direction.X && scrollCalculatorX != null)
			{
				return ((CenteredScrollCalculator)scrollCalculatorX).currentItem;
			}
			else if(direction == Direction.Y && scrollCalculatorY != null)
			{
				return ((CenteredScrollCalculator)scrollCalculatorY).currentItem;
			}
			return 0;
		}
	}
	
	/// <summary>
	/// For X, y comes from itemPosY, which equals the X calculator's posY at that item, matching
	/// how the base moves Y along with X.
	/// </summary>
	public Vector3 currentItemPos
	{
		get
		{
			float x = 0;
			float y = 0;
			if(direction == Direction.X && scrollCalculatorX != null)
			{
				x = ((CenteredScrollCalculator)scrollCalculatorX).itemPos(currentItem);
				y = ((CenteredScrollCalculator)scrollCalculatorX).itemPosY(currentItem);
			}
			else if(direction == Direction.Y && scrollCalculatorY != null)
			{
				y = ((CenteredScrollCalculator)scrollCalculatorY).itemPos(currentItem);
			}
			return new Vector3(x, y, 0);
		}
	}
	
	/// <summary>
	/// Only the chosen axis scrolls, whatever the sizes of the two rects.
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
	/// Unhooks the handler before the calculator is dropped, so it keeps no reference to this
	/// object.
	/// </summary>
	protected override void nullScrollCalculatorX()
	{
		if(direction == Direction.X && scrollCalculatorX != null)
		{
			((CenteredScrollCalculator)scrollCalculatorX).itemChanged -= dispatchItemChanged;
		}
		scrollCalculatorX = null;
	}
	
	protected override void nullScrollCalculatorY()
	{
		if(direction == Direction.Y && scrollCalculatorY != null)
		{
			((CenteredScrollCalculator)scrollCalculatorY).itemChanged -= dispatchItemChanged;
		}
		scrollCalculatorY = null;
	}
	
	/// <summary>
	/// Runs again on each content rect reset, so the previous calculator's handler is removed
	/// before a new one is built from the current rects, position and item size.
	/// </summary>
	protected override void newScrollCalculatorX()
	{
		if(direction == Direction.X && scrollCalculatorX != null)
		{
			((CenteredScrollCalculator)scrollCalculatorX).itemChanged -= dispatchItemChanged;
		}
		if(direction == Direction.X)
		{
			// The final true makes this calculator min-based: item 0 lines up with the content's
			// left edge.
			CenteredScrollCalculator calculator = new CenteredScrollCalculator(draggableRect.xMin, draggableRect.xMax,
			contentRect.xMin, contentRect.xMax, xPos, size, true);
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
			((CenteredScrollCalculator)scrollCalculatorY).itemChanged -= dispatchItemChanged;
		}
		if(direction == Direction.Y)
		{
			// Y is not min-based, so item 0 lines up with the content's top edge.
			CenteredScrollCalculator calculator = new CenteredScrollCalculator(draggableRect.yMin, draggableRect.yMax,
			contentRect.yMin, contentRect.yMax, yPos, size, false);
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
			((CenteredScrollCalculator)scrollCalculatorX).scrollToItem(item, time);
		}
		else if(direction == Direction.Y && scrollCalculatorY != null)
		{
			((CenteredScrollCalculator)scrollCalculatorY).scrollToItem(item, time);
		}
	}
	
	/// <summary>
	/// Unlike scrollToItem, which leaves the animation to the base Update, this writes the new
	/// position to the content at once; for X it also sets Y from posY, as Update would.
	/// </summary>
	public void scrollToItemInstantly(int item)
	{
		if(direction == Direction.X && scrollCalculatorX != null)
		{
			((CenteredScrollCalculator)scrollCalculatorX).scrollToItemInstantly(item);
			xPos = scrollCalculatorX.pos;
			yPos = scrollCalculatorX.posY;
		}
		else if(direction == Direction.Y && scrollCalculatorY != null)
		{
			((CenteredScrollCalculator)scrollCalculatorY).scrollToItemInstantly(item);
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
