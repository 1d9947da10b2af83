/*
 * Shows a boot for sale with its name, stats or logo, store price and sprite, and exposes the buy
 * button's click action.
 */
using System;
using UnityEngine;

public class WorldDomUpsellItem : MonoBehaviour
{
	public TextMesh bootName;

	public Button button;

	public ValueBarTextured powerBar;

	public ValueBarTextured curveBar;

	public GameObject stats;

	public GameObject logo;

	public TextMesh price;
	
	public SpriteRenderer sprite;

	public void init(BootsData bootData)
	{
		this.button.setText(StringsStore.retrieve("buy"));
		this.bootName.text = bootData.name;
		if (bootData.id == PurchaseIds.Boots07)
		{
			this.stats.SetActive(false);
			this.logo.SetActive(true);
		}
		else
		{
			this.stats.SetActive(true);
			this.logo.SetActive(false);
			// Bars are filled to the shown value divided by 10, so 8 becomes 0.8.
			float powerValue = bootData.showPower / 10f;
			float curveValue = bootData.showCurve / 10f;
			this.powerBar.init(StringsStore.retrieve("power") + ":", powerValue);
			this.curveBar.init(StringsStore.retrieve("curve") + ":", curveValue);
		}
		PurchasableItem purchasableItemById = Unibiller.GetPurchasableItemById(bootData.purchaseId);
		// If the store has no item for purchaseId, the price text is left as it was.
		if (purchasableItemById != null)
		{
			this.price.text = purchasableItemById.localizedPriceString;
		}
        sprite.sprite = Resources.Load("Boots/" + bootData.sprite, typeof(Sprite)) as Sprite;
	}

	public Action onBuyButtonClick
	{
		get
		{
			return this.button.click;
		}
		// Setting this replaces any handlers already on the button.
		set
		{
			this.button.click = value;
		}
	}
}
