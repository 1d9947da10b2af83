/*
 * Shows a newly unlocked boot with a "use them now" button. Clicking it saves the boot as the
 * selected boot and then raises useClicked.
 */
using System;
using UnityEngine;

public class UseBootNowItem : MonoBehaviour
{
	public Action useClicked;

	public TextMesh bootName;

	public TextMesh newBootsUnlockedTitle;

	public Button button;

	public ValueBarTextured powerBar;

	public ValueBarTextured curveBar;

	public GameObject stats;

	public GameObject logo;
	
	public SpriteRenderer sprite;

	private BootsData bootData;

	public void init(BootsData bootData)
	{
		this.bootData = bootData;
		this.newBootsUnlockedTitle.text = StringsStore.retrieve("endNewBootsUnlocked");
		this.button.setText(StringsStore.retrieve("endUseThemNow"));
		this.bootName.text = bootData.name;
		// Boots07 shows a logo instead of the power and curve stats.
		if (bootData.id == PurchaseIds.Boots07)
		{
			this.stats.SetActive(false);
			this.logo.SetActive(true);
		}
		else
		{
			this.stats.SetActive(true);
			this.logo.SetActive(false);
			// The displayed stats are divided by 10, so a showPower of 7 fills the bar to 0.7.
			float showPower = bootData.showPower / 10f;
			float showCurve = bootData.showCurve / 10f;
			this.powerBar.init(StringsStore.retrieve("power"), showPower);
			this.curveBar.init(StringsStore.retrieve("curve"), showCurve);
		}
        sprite.sprite = Resources.Load("Boots/" + bootData.sprite, typeof(Sprite)) as Sprite;
		// The handler is appended with +=, so calling init again would save the setting and raise
		// useClicked once per call.
		this.button.click += this.useBootsButtonClicked;
	}

	private void useBootsButtonClicked()
	{
		// The selection is saved before listeners are told.
		SettingsStore.storeSetting<string>(SettingsIds.bootId, this.bootData.id);
		if (this.useClicked != null)
		{
			this.useClicked();
		}
	}
}
