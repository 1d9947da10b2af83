/*
 * Tells the player that a game mode needs a newer app version. The not-now button goes back, and
 * the update button opens the store for the current billing platform before going back.
 */
using UnityEngine;
using System;

public class UpdateRequiredMenu : Menu
{
	public TextMesh title;
	public TextMesh message;
	public Button notNowButton;
	public Button updateButton;

	public void init(string gameMode)
	{
		title.text = StringsStore.retrieve("updateTitle");

		// A mode not listed below leaves the empty string, so the message's placeholder is
		// removed.
		string gameModeString = string.Empty;
		switch(gameMode)
		{
			case "allStar":
			gameModeString = StringsStore.retrieve("timeAttackTile").ToUpper();
				break;
			
			case "fanChallenge":
				gameModeString = StringsStore.retrieve("fanChallengeTile").ToUpper();
				break;
			
			case "worldDom":
				gameModeString = StringsStore.retrieve("worldDominationTile").ToUpper();
				break;
		}

		// Replaces the "[GAME MODE]" token with the uppercased title; "allStar" inserts the time
		// attack title.
		message.text = StringsStore.retrieve("updateMessage").Replace("[GAME MODE]", gameModeString);
		
		notNowButton.setText(StringsStore.retrieve("notNowButton"));
		notNowButton.click += notNowButtonClicked;

		updateButton.setText(StringsStore.retrieve("updateButton"));
		updateButton.click += updateButtonClicked; 
	}

	private void notNowButtonClicked()
	{
		App.instance.backWithoutFade();
	}

	private void updateButtonClicked()
	{
		// The Apple check stands apart from the Google Play and Amazon chain. Since the platform
		// is one value, at most one store opens, and any other platform opens none but still goes
		// back.
		if(Unibiller.BillingPlatform == Unibill.Impl.BillingPlatform.AppleAppStore)
		{
			Application.OpenURL("itms-apps://itunes.apple.com/app/idYOUR_APP_STORE_ID");
		}

		if(Unibiller.BillingPlatform == Unibill.Impl.BillingPlatform.GooglePlay)
		{
			Application.OpenURL("market://details?id=YOUR_PACKAGE_ID");
		}
		else if(Unibiller.BillingPlatform == Unibill.Impl.BillingPlatform.AmazonAppstore)
		{
			Application.OpenURL("amzn://apps/android?p=YOUR_PACKAGE_ID");
		}

		App.instance.backWithoutFade();
	}
}
