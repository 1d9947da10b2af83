/*
 * Extension methods that change one component of a Transform's scale or local position while
 * keeping the others, and that set one layer across a GameObject hierarchy.
 */
using UnityEngine;

/// <summary>
/// Unity extension methods.
/// </summary>
public static class UnityExtensions
{
	public static void ScaleXYFactor(this Transform t, float f)
	{
		t.localScale = new Vector3(f * t.localScale.x, f * t.localScale.y, t.localScale.z);
	}

	public static void SetLocalZ (this Transform t, float z) {
		t.localPosition = new Vector3(t.localPosition.x, t.localPosition.y, z);
	}

	public static void SetLocalXYPosition (this Transform t, float x, float y) {
		t.localPosition = new Vector3(x, y, t.localPosition.z);
	}

	public static void SetLocalXYPosition (this Transform t, Vector2 v) {
		t.localPosition = new Vector3(v.x, v.y, t.localPosition.z);
	}
	
	public static void SetLayerIncludingChildren (this GameObject g, int layerNum) {
		g.layer = layerNum;
		// Enumerating a Transform yields only its direct children, and the recursion then reaches
		// every descendant.
		foreach (Transform child in g.transform)
		{
			if (child != null) {
				SetLayerIncludingChildren(child.gameObject, layerNum);
			}
		}
	}

	public static void SetLayerIncludingChildren (this GameObject g, string layername) {
		// Resolves the name once, then the numeric overload walks the hierarchy.
		int layerNum = LayerMask.NameToLayer(layername);
		SetLayerIncludingChildren(g, layerNum);
	}
}
