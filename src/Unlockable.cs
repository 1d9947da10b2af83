using UnityEngine;

/// <summary>
/// id holds an UnlockableIds value. Which conditional value applies depends on that id.
/// </summary>
public class Unlockable
{
	public string id;//the id name of the unlockable
	public float floatValue;//a float conditional value
	public string stringValue;//a string conditional value
}
