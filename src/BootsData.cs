/*
 * Plain record for one boot, holding its ids, name, sprite, shot tuning values, trail colour,
 * unlock ids and ownership flag.
 */
using UnityEngine;

public class BootsData
{
	public string id;
	public string purchaseId;
	public string achievementId;
	public string name;
	public float power;
	public float curve;
	public float loft;
	public float curveSpeed;
	public Color trailColor;
	public float showPower;
	public float showCurve;
	public float unlockableValue;
	public string[] unlockableIds;
	public string sprite;
	public bool owned;
}
