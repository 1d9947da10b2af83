/*
 * A two-button confirmation popup. The yes and no properties expose each button's click delegate
 * directly, so += on them subscribes to the button itself. Escape invokes whatever the No button
 * holds, making back mean "no".
 */
using System;
using UnityEngine;

public class WarningYesNoOverlay : MonoBehaviour
{
	public TextMesh warningTitle;
	public CCText warningMessage;

	public Button yesButton;
	public Button noButton;
	public GameObject backgroundOverlay;

	public Action onYesButtonClicked
	{
		get
		{
			return yesButton.click;
		}
		set
		{
			yesButton.click = value;
		}
	}
	public Action onNoButtonClicked
	{
		get
		{
			return noButton.click;
		}
		set
		{
			noButton.click = value;
		}
	}

	private void Update()
	{
		//pressing back ..> NO
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if(noButton.click != null)
				noButton.click();
		}
	}

	public void init(string message, bool doBg = true)
	{
		this.warningMessage.Text = message;

		// Moved to the world origin at depth -100; doBg decides whether the background overlay is
		// shown.
		transform.position = new Vector3(0f, 0f, -100f);

		this.warningTitle.text = StringsStore.retrieve("changeWarning");
		this.yesButton.setText(StringsStore.retrieve("yes"));
		this.noButton.setText(StringsStore.retrieve("no"));
		backgroundOverlay.SetActive(doBg);
	}
}
