/*
 * Fills the how-to-play text and continue label; onContinueButtonClick reads or replaces the
 * button's click action.
 */
using System;
using UnityEngine;

public class HowToPlayOverlay : Overlay
{
	public CCText message;
	public Button continueButton;
	
	public void init()
	{
		message.Text = StringsStore.retrieve("howtoOverlay");
		continueButton.setText(StringsStore.retrieve("continue"));
	}
    
    public Action onContinueButtonClick
    {
        get { return continueButton.click; }
        set { continueButton.click = value; }
    }
}
