using System;
using UnityEngine;

/// <summary>
/// Turns a tap (a press and a release in about the same place, so a drag that scrolls a list is not
/// a tap) into the click of the Button or Clickable whose collider it hits. Only those colliders
/// and the masks count, and only while enabled, active and on a layer the camera renders. The front
/// camera (highest depth) that hits one decides, and within it the nearest. A mask (a collider on the
/// ClickableMaskLayer, e.g. in front of a list) swallows the tap.
/// </summary>
public class MenuTouchTracker : MonoBehaviour
{
	private static MenuTouchTracker _instance;
	public static MenuTouchTracker instance
	{
		get
		{
			// Like MessageBus, one is made if the scene holds none.
			if (_instance == null)
			{
				_instance = new GameObject("MenuTouchTracker").AddComponent<MenuTouchTracker>();
			}
			return _instance;
		}
	}

	private bool isEnabled = true;

	private void Awake()
	{
		_instance = this;
	}

	/// <summary>
	/// App turns taps off for the length of a menu transition.
	/// </summary>
	public void setEnabled(bool isEnabled)
	{
		this.isEnabled = isEnabled;
	}

	private GameObject pressed;
	private Vector3 pressPosition;

	private void Update()
	{
		if (!isEnabled)
		{
			pressed = null;
			return;
		}
		if (Input.GetMouseButtonDown(0))
		{
			pressed = hitTarget();
			pressPosition = Input.mousePosition;
		}
		else if (Input.GetMouseButtonUp(0) && pressed != null)
		{
			GameObject target = (Input.mousePosition - pressPosition).magnitude < 20f ? hitTarget() : null;
			if (target == pressed)
			{
				tap(target);
			}
			pressed = null;
		}
	}

	private GameObject hitTarget()
	{
		GameObject target = null;
		float targetDepth = 0f;
		float targetDistance = 0f;
		foreach (Camera camera in Camera.allCameras)
		{
			Ray ray = camera.ScreenPointToRay(Input.mousePosition);
			foreach (Collider candidate in FindObjectsOfType<Collider>())
			{
				GameObject hitObject = candidate.gameObject;
				RaycastHit hit;
				if (!candidate.enabled || !hitObject.activeInHierarchy || (camera.cullingMask & (1 << hitObject.layer)) == 0
					|| (!isMask(hitObject) && hitObject.GetComponent<Button>() == null && hitObject.GetComponent<Clickable>() == null)
					|| !candidate.Raycast(ray, out hit, float.MaxValue))
				{
					continue;
				}
				float distance = Vector3.Distance(ray.origin, hit.point);
				if (target == null || camera.depth > targetDepth || (camera.depth == targetDepth && distance < targetDistance))
				{
					target = hitObject;
					targetDepth = camera.depth;
					targetDistance = distance;
				}
			}
		}
		return target == null || isMask(target) ? null : target;
	}

	private void tap(GameObject target)
	{
		Button button = target.GetComponent<Button>();
		Action click = button != null ? button.click : target.GetComponent<Clickable>().click;
		if (click != null)
		{
			AudioManager.instance.play(AudioIds.ButtonPress);
			click();
		}
	}

	private bool isMask(GameObject hitObject)
	{
		return (GameConfig.clickableMaskLayerMask & (1 << hitObject.layer)) != 0;
	}
}
