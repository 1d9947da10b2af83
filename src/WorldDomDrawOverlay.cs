/*
 * Fills a draw result screen with localized texts and forwards the continue press to
 * onContinueButtonClicked when a listener is set.
 */
using System;
using UnityEngine;

public class WorldDomDrawOverlay : Overlay
{
	public Action onContinueButtonClicked;

	public CCText drawTitle;
	public CCText message;
	public Button continueButton;
	public SpriteRenderer sprite;

	public void init()
	{
		drawTitle.Text = StringsStore.retrieve("draw");
		message.Text = StringsStore.retrieve("drawMessage");
		continueButton.setText(StringsStore.retrieve("continue"));

		continueButton.click += continueButtonClick;
	}


	private void continueButtonClick()
	{
		if (onContinueButtonClicked != null)
		{
			this.onContinueButtonClicked();
		}
	}
}
