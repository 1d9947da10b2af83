using System;
using UnityEngine;

/// <summary>
/// Tappable widget: MenuTouchTracker calls click when a tap hits the collider on this object.
/// </summary>
public class Button : MonoBehaviour
{
	public Action click;
	public TextMesh label;

	/// <summary>
	/// A disabled button has its collider off, so taps pass it by.
	/// </summary>
	public void setEnabled(bool isEnabled)
	{
		collider.enabled = isEnabled;
	}

	public void setText(string text)
	{
		label.text = text;
	}
}
