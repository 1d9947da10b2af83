using UnityEngine;

/// <summary>
/// Shows a country's flag, from FlagManager, on the SpriteRenderer of this object.
/// </summary>
public class FlagRenderer : MonoBehaviour
{
	public FlagManager.EFlagSize size = FlagManager.EFlagSize.Small;

	private bool clipped;
	private Rect viewRect;

	public void init(string country)
	{
		// FlagManager only fills an empty renderer, so a reused flag is cleared first.
		SpriteRenderer flag = GetComponent<SpriteRenderer>();
		flag.sprite = null;
		FlagManager.instance.setFlagSprite(flag, size, country);
	}

	/// <summary>
	/// viewRect is the visible area of the list, in the space of its Scroll's parent (the space
	/// DragDetector reads); outside it the flag is hidden.
	/// </summary>
	public void init(string country, Rect viewRect)
	{
		init(country);
		this.viewRect = viewRect;
		clipped = true;
	}

	private void Update()
	{
		if (!clipped)
		{
			return;
		}
		Transform scroll = transform;
		while (scroll != null && scroll.GetComponent<Scroll>() == null)
		{
			scroll = scroll.parent;
		}
		if (scroll != null && scroll.parent != null)
		{
			GetComponent<SpriteRenderer>().enabled = viewRect.Contains(scroll.parent.InverseTransformPoint(transform.position));
		}
	}
}
