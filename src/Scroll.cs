/*
 * Moves a content object inside a fixed draggable rectangle by dragging, with inertia and elastic
 * edges, on each axis where the content is larger. Setup takes the two rectangles from colliders
 * or directly, then finishInit builds one ScrollCalculator per scrolling axis plus a DragDetector
 * on the draggable rect. Each Update feeds the drag distance, or none, to those calculators and
 * copies their positions into the content's local position. Subclasses change which axes scroll
 * and which calculators are built through the virtual hooks.
 */
using UnityEngine;

public class Scroll : MonoBehaviour
{
	private const bool showEditorDebug = true;
	
	public bool initialised;
	
	private GameObject content;
	/// <summary>
	/// The calculators compare their position plus these content edges with the draggable edges, so
	/// the scroll offset is the content's local position.
	/// </summary>
	protected Rect contentRect;
	protected Rect draggableRect;
	
	DragDetector dragDetector;
	
	protected ScrollCalculator scrollCalculatorX;
	private bool scrollX;
	private float _xPos;
	protected ScrollCalculator scrollCalculatorY;
	private bool scrollY;
	private float _yPos;
	
	private BoxCollider contentCollider;
	private BoxCollider draggableCollider;
	
	public bool _enableDragging = true;
	public bool enableDragging
	{
		get
		{
			return _enableDragging;
		}
		set
		{
			_enableDragging = value;
		}
	}
	
	public bool _enableScroll = true;
	/// <summary>
	/// Turning scrolling back on reloads each scrolling axis from the content's current local
	/// position, so any move made while it was off becomes the calculator's starting point.
	/// </summary>
	public bool enableScroll
	{
		get
		{
			return _enableScroll;
		}
		set
		{
			_enableScroll = value;
			
			if(_enableScroll)
			{
				if(scrollX)
				{
					_xPos = content.transform.localPosition.x;
					scrollCalculatorX.scrollToInstantly(_xPos);
				}
				if(scrollY)
				{
					_yPos = content.transform.localPosition.y;
					scrollCalculatorY.scrollToInstantly(_yPos);
				}
			}
		}
	}
	
	/// <summary>
	/// The setter touches the transform only when the value changes and leaves its other two
	/// components as they are.
	/// </summary>
	protected float xPos
	{
		get
		{
			return _xPos;
		}
		set
		{
			if(value != _xPos)
			{
				_xPos = value;
				content.transform.localPosition = new Vector3(value, content.transform.localPosition.y, content.transform.localPosition.z);
			}
		}
	}
	
	protected float yPos
	{
		get
		{
			return _yPos;
		}
		set
		{
			if(value != _yPos)
			{
				_yPos = value;
				content.transform.localPosition = new Vector3(content.transform.localPosition.x, value, content.transform.localPosition.z);
			}
		}
	}
	
	public void init(BoxCollider contentArea, BoxCollider draggableArea)
	{
		contentCollider = contentArea;
		draggableCollider = draggableArea;
		content = contentArea.gameObject;
		
		// The collider's centre is in the content's own space, so the rect does not move with the
		// scroll.
		contentRect = new Rect(
			contentCollider.center.x - contentCollider.size.x / 2,
			contentCollider.center.y - contentCollider.size.y / 2,
			contentCollider.size.x,
			contentCollider.size.y
		);
		
		draggableRect = new Rect(
			draggableCollider.center.x - draggableCollider.size.x / 2,
			draggableCollider.center.y - draggableCollider.size.y / 2,
			draggableCollider.size.x,
			draggableCollider.size.y
		);
		
		contentArea.enabled = false;
		draggableArea.enabled = false;
		
		finishInit();
	}
	
	public void init(GameObject content, Rect contentRect, Rect draggableRect)
	{
		this.content = content;
		this.contentRect = contentRect;
		this.draggableRect = draggableRect;
		
		finishInit();
	}
	
	protected virtual bool scrollXRequired()
	{
		return draggableRect.width < contentRect.width;
	}
	
	protected virtual bool scrollYRequired()
	{
		return draggableRect.height < contentRect.height;
	}
	
	/// <summary>
	/// Needs content and both rects set first. _xPos and _yPos are filled from the transform,
	/// bypassing the setters, so each calculator starts where the content already sits.
	/// </summary>
	private void finishInit()
	{
		if(scrollXRequired())
		{
			scrollX = true;
			_xPos = content.transform.localPosition.x;
			newScrollCalculatorX();
		}
		
		if(scrollYRequired())
		{
			scrollY = true;
			_yPos = content.transform.localPosition.y;
			newScrollCalculatorY();
		}
		
		// Pointer positions are tested against the draggable rect in the content parent's local
		// space.
		dragDetector = new DragDetector(draggableRect, content.transform.parent);
		
		initialised = true;
	}
	
	/// <summary>
	/// Needs the collider overload of init to have run, since it reuses the stored colliders and
	/// the drag detector.
	/// </summary>
	public void recalculateFromColliders()
	{
		contentCollider.enabled = true;
		draggableCollider.enabled = true;
		
		contentRect = new Rect(
			contentCollider.center.x - contentCollider.size.x / 2,
			contentCollider.center.y - contentCollider.size.y / 2,
			contentCollider.size.x,
			contentCollider.size.y
		);
		
		draggableRect = new Rect(
			draggableCollider.center.x - draggableCollider.size.x / 2,
			draggableCollider.center.y - draggableCollider.size.y / 2,
			draggableCollider.size.x,
			draggableCollider.size.y
		);
		
		contentCollider.enabled = false;
		draggableCollider.enabled = false;
		
		setContentRect(contentRect);
		dragDetector.setDragArea(draggableRect);
	}
	
	/// <summary>
	/// World bounds minus the current offsets give the rect at zero scroll: bounds min x 120 with
	/// xPos 20 gives x 100.
	/// </summary>
	public void setContentArea(Collider contentArea)
	{
		Rect rect = new Rect(
			contentArea.bounds.min.x - xPos, contentArea.bounds.min.y - yPos,
			contentArea.bounds.max.x - contentArea.bounds.min.x,
			contentArea.bounds.max.y - contentArea.bounds.min.y);
		setContentRect(rect);
	}
	
	/// <summary>
	/// An axis that no longer scrolls is pinned: X aligns the content's left edge with the
	/// draggable left edge, Y aligns the tops. Example: draggable xMin -200 and content xMin -150
	/// give xPos -50.
	/// </summary>
	public void setContentRect(Rect newRect)
	{
		contentRect = newRect;
		
		if(draggableRect.width < contentRect.width)
		{
			scrollX = true;
			_xPos = content.transform.localPosition.x;
			newScrollCalculatorX();
		}
		else if(scrollX)
		{
			scrollX = false;
			xPos = draggableRect.xMin - contentRect.xMin;
			nullScrollCalculatorX();
		}
		
		if(draggableRect.height < contentRect.height)
		{
			scrollY = true;
			_yPos = content.transform.localPosition.y;
			newScrollCalculatorY();
		}
		else if(scrollY)
		{
			scrollY = false;
			yPos = draggableRect.yMax - contentRect.yMax;
			nullScrollCalculatorY();
		}
	}
	
	protected virtual void newScrollCalculatorX()
	{
		scrollCalculatorX = new ScrollCalculator(draggableRect.xMin, draggableRect.xMax,
			contentRect.xMin, contentRect.xMax, xPos);
	}
	
	protected virtual void newScrollCalculatorY()
	{
		scrollCalculatorY = new ScrollCalculator(draggableRect.yMin, draggableRect.yMax,
			contentRect.yMin, contentRect.yMax, yPos);
	}
	
	protected virtual void nullScrollCalculatorX()
	{
		scrollCalculatorX = null;
	}
	
	protected virtual void nullScrollCalculatorY()
	{
		scrollCalculatorY = null;
	}
	
	/// <summary>
	/// The calculators take these values unclamped, so a position past an edge is pulled back by
	/// the overrun physics on later frames.
	/// </summary>
	public void scrollToInstantly(float x, float y)
	{
		if(scrollX)
		{
			scrollCalculatorX.scrollToInstantly(x);
			xPos = scrollCalculatorX.pos;
			// A centred X calculator's posY also drives Y, which puts a second motion on the same
			// content; a plain one has none, so Y is left where it is.
			if(scrollCalculatorX is CenteredScrollCalculator)
			{
				yPos = scrollCalculatorX.posY;
			}
		}
		if(scrollY)
		{
			scrollCalculatorY.scrollToInstantly(y);
			yPos = scrollCalculatorY.pos;
		}
	}
	
	/// <summary>
	/// The calculators clamp each target to their edges and may decline the move; their results are
	/// not passed on.
	/// </summary>
	public void scrollTo(float x, float y, float time)
	{
		if(scrollX)
		{
			scrollCalculatorX.scrollTo(x, time);
		}
		if(scrollY)
		{
			scrollCalculatorY.scrollTo(y, time);
		}
	}
	
	/// <summary>
	/// Does nothing before init or while scrolling is off; with dragging disabled, the calculators
	/// keep coasting as if released.
	/// </summary>
	void Update()
	{
		if(!enableScroll || !initialised || dragDetector == null)
		{
			return;
		}
		
		Vector2 dragDistance = dragDetector.updateDrag();
		if(dragDetector.dragging && enableDragging)
		{
			if(scrollX)
			{
				scrollCalculatorX.updateDrag(Time.deltaTime, dragDistance.x);
			}
			if(scrollY)
			{
				scrollCalculatorY.updateDrag(Time.deltaTime, dragDistance.y);
			}
		}
		else
		{
			if(scrollX)
			{
				scrollCalculatorX.updateNoDrag(Time.deltaTime);
			}
			if(scrollY)
			{
				scrollCalculatorY.updateNoDrag(Time.deltaTime);
			}
		}
		if(scrollX)
		{
			xPos = scrollCalculatorX.pos;
			if(scrollCalculatorX is CenteredScrollCalculator)
			{
				yPos = scrollCalculatorX.posY;
			}
		}
		if(scrollY)
		{
			yPos = scrollCalculatorY.pos;
		}
		
		// Draws both rectangles at z -100 in the scene view, the content in white and the
		// draggable area in red.
		Vector3 bl = new Vector3(contentRect.xMin, contentRect.yMin, -100);
		Vector3 br = new Vector3(contentRect.xMax, contentRect.yMin, -100);
		Vector3 tr = new Vector3(contentRect.xMax, contentRect.yMax, -100);
		Vector3 tl = new Vector3(contentRect.xMin, contentRect.yMax, -100);
		
		Debug.DrawLine(bl, br);
		Debug.DrawLine(br, tr);
		Debug.DrawLine(tr, tl);
		Debug.DrawLine(tl, bl);
		
		Vector3 bl2 = new Vector3(draggableRect.xMin, draggableRect.yMin, -100);
		Vector3 br2 = new Vector3(draggableRect.xMax, draggableRect.yMin, -100);
		Vector3 tr2 = new Vector3(draggableRect.xMax, draggableRect.yMax, -100);
		Vector3 tl2 = new Vector3(draggableRect.xMin, draggableRect.yMax, -100);
		
		Debug.DrawLine(bl2, br2, Color.red);
		Debug.DrawLine(br2, tr2, Color.red);
		Debug.DrawLine(tr2, tl2, Color.red);
		Debug.DrawLine(tl2, bl2, Color.red);
	}
}
