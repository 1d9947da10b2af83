using UnityEngine;

/// <summary>
/// On/off button. Each tap flips the state before the screen's own handlers run, since Awake adds
/// the flip first and the screens only add to click.
/// </summary>
public class ToggleButton : Button
{
	public GameObject onIcon;
	public GameObject offIcon;

	private bool isOn;

	private void Awake()
	{
		click += toggle;
	}

	public void setIsOn(bool isOn)
	{
		this.isOn = isOn;
		onIcon.SetActive(isOn);
		offIcon.SetActive(!isOn);
	}

	private void toggle()
	{
		setIsOn(!isOn);
	}
}
