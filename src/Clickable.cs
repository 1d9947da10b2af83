using System;
using UnityEngine;

/// <summary>
/// Tappable area without a label, such as the box over a text field; MenuTouchTracker calls click
/// when a tap hits the collider on this object.
/// </summary>
public class Clickable : MonoBehaviour
{
	public Action click;
}
