/*
 * Sets up scrolling at Start from its two assigned colliders.
 */
using UnityEngine;

public class PanelScroll : Scroll
{
	public BoxCollider contentArea;
	public BoxCollider draggableArea;
	
	void Start()
	{
		init(contentArea, draggableArea);
	}
}
