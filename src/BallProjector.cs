/*
 * Each frame, places this object 0.4 above its parent and sets a fixed world rotation of 90
 * degrees about x, so the parent's rotation never carries over. Start caches the parent, so a
 * parent must exist.
 */
using UnityEngine;

public class BallProjector : MonoBehaviour
{
	private const float positionOffsetY = 0.4f;
	private const float rotationOffsetX = 90;
	
	private Transform parentTransform;
	private Transform cachedTransform;
	
	void Start()
	{
		parentTransform = transform.parent;
		cachedTransform = transform;
	}
	
	void Update()
	{
		cachedTransform.position = new Vector3(parentTransform.position.x, parentTransform.position.y + positionOffsetY, parentTransform.position.z);
		cachedTransform.rotation = Quaternion.identity * Quaternion.AngleAxis(rotationOffsetX, Vector3.right);
	}
}
