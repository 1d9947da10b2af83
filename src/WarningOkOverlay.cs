/*
 * A one-button popup whose title defaults to a localized warning heading. onOkButtonClicked reads
 * and writes the OK button's click delegate directly, and Escape invokes that same delegate.
 */
using System;
using UnityEngine;

public class WarningOkOverlay : MonoBehaviour
{
	public TextMesh warningTitle;
	public TextMesh warningMessage;

	public Button okButton;
	public Action onOkButtonClicked
	{
		get
		{
			return okButton.click;
		}
		set
		{
			okButton.click = value;
		}
	}

	private void Update()
	{
		//pressing back ..> OK
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if(okButton.click != null)
				okButton.click();
		}
	}

	public void init(string message)
	{
		this.warningTitle.text = StringsStore.retrieve("changeWarning");

		this.warningMessage.text = message;
		this.okButton.setText(StringsStore.retrieve("ok"));
	}

	public void init(string message, string title)
	{
		// The title is set after the base init, so it overrides the default heading.
		init(message);
		this.warningTitle.text = title;
	}
}
