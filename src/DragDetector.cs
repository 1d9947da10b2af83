/*
 * Turns mouse input into per-frame drag distances inside a rectangle, measured in an optional
 * transform's local space or else in the menu camera's world space. A press inside starts a drag,
 * each call while held returns the move since the last inside point, and release ends it.
 */
using UnityEngine;

public class DragDetector
{
	private Camera menuCamera;
	private Rect dragArea;
	private Transform space;
	
	private Vector2 oldPos = Vector3.zero;
	public bool dragging;
	
	public DragDetector(Rect area)
	{
		menuCamera = GameObject.FindWithTag(TagNames.MenuCamera).camera;
		dragArea = area;
	}
	
	public DragDetector(Rect area, Transform space)
	{
		menuCamera = GameObject.FindWithTag(TagNames.MenuCamera).camera;
		dragArea = area;
		this.space = space;
	}

	public void setDragArea(Rect dragArea)
	{
		this.dragArea = dragArea;
	}
	
	public Vector2 updateDrag()
	{
		if(Input.GetMouseButtonDown(0))
		{
			Vector2 menuPos = menuCamera.ScreenToWorldPoint(Input.mousePosition);
			if(space != null)
			{
				menuPos = space.transform.InverseTransformPoint(menuPos);
			}
			if(dragArea.Contains(menuPos))
			{
				dragging = true;
				oldPos = menuPos;
			}
		}
		else if(dragging && Input.GetMouseButton(0))
		{
			Vector2 menuPos = menuCamera.ScreenToWorldPoint(Input.mousePosition);
			if(space != null)
			{
				menuPos = space.transform.InverseTransformPoint(menuPos);
			}
			// Outside the rect zero is returned and oldPos kept, so the first move back inside
			// returns the whole distance from the last inside point.
			if(dragArea.Contains(menuPos))
			{
				Vector2 distance = menuPos - oldPos;
				oldPos = menuPos;
				return distance;
			}
		}
		else if(dragging)
		{
			dragging = false;
		}
		return Vector2.zero;
	}
}
