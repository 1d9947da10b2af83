using System;
using UnityEngine;

/// <summary>
/// Yes/no question shown inside the sign-in menus when the account is already linked to another
/// player. The handlers added to yesSelected and noSelected are kept until their owner removes them.
/// </summary>
public class ConflictOverlay : MonoBehaviour
{
	public CCText message;
	public Button yesButton;
	public Button noButton;

	public Action yesSelected;
	public Action noSelected;

	public void init(string message)
	{
		this.message.Text = message;
		yesButton.setText(StringsStore.retrieve("yes"));
		noButton.setText(StringsStore.retrieve("no"));
		yesButton.click = onYesClicked;
		noButton.click = onNoClicked;
		gameObject.SetActive(true);
	}

	public void hide()
	{
		gameObject.SetActive(false);
	}

	private void onYesClicked()
	{
		if (yesSelected != null)
		{
			yesSelected();
		}
	}

	private void onNoClicked()
	{
		if (noSelected != null)
		{
			noSelected();
		}
	}
}
