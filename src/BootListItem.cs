/*
 * Shows one boot as a list row: its sprite, its price, and a use or buy button, or an in-use
 * marker when it is the selected boot. updateBootData works out ownership and selection and
 * rewires the button. A click then raises onUseButtonClick with the boot id or onBuyButtonClick
 * with the purchase id.
 */
using UnityEngine;

public class BootListItem : MonoBehaviour {

	public System.Action<string> onBuyButtonClick;
	public System.Action<string> onUseButtonClick;

	public TextMesh price;
	public Button useBuyButton;
	public GameObject InUseButton;
	public SpriteRenderer sprite;

	protected BootsData data;

	private bool disabledForOffline;

	public virtual void init(BootsData bootsData) {
		data = bootsData;

		sprite.sprite = Resources.Load("Boots/"+bootsData.sprite, typeof(Sprite)) as Sprite;

		TextMesh text = InUseButton.transform.FindChild("Label").GetComponent<TextMesh>();
		text.text = StringsStore.retrieve("bootsInUseButton");

		updateBootData();
	}

	void onButtonClicked() {
		// The handler unhooks itself, so the button answers one click until updateBootData hooks
		// it up again.
		useBuyButton.click -= onButtonClicked;
		if (data.owned) {
			if (onUseButtonClick != null) {
				onUseButtonClick(data.id);
			}
		}
		else {
			if (onBuyButtonClick != null) {
				onBuyButtonClick(data.purchaseId);
			}
		}
	}

	public void disableForOffline() {
		price.text = string.Empty;

		if (!data.owned) {
			useBuyButton.gameObject.SetActive(false);

			// Kept so that later refreshes also leave the buy button hidden.
			disabledForOffline = true;
		}
	}

	public void updateBootData() {
		data.owned = PurchaseStore.retrievePurchase(data.id) || (Unibiller.GetPurchaseCount(data.purchaseId)>0);

		if (data.owned) {
			ProgressStore.checkBootUnlockable(data.id, 1f);
		}
		else {
			ProgressStore.checkBoots(data);

			// Ownership is read again after checkBoots, so the button and price below reflect the
			// stores as they stand after that call.
			data.owned = PurchaseStore.retrievePurchase(data.id) || (Unibiller.GetPurchaseCount(data.purchaseId)>0);
		}

		bool selected = data.id == SettingsStore.retrieveSetting<string>(SettingsIds.bootId); 
		useBuyButton.gameObject.SetActive(!selected && !disabledForOffline);
		
		// Removing the handler first keeps it from being added twice when this runs again.
		useBuyButton.click -= onButtonClicked;
		if(!selected){
			useBuyButton.setText(data.owned ? StringsStore.retrieve("use") : StringsStore.retrieve("buy"));
			useBuyButton.click += onButtonClicked;
			InUseButton.SetActive(false);
		}
		else {
			InUseButton.SetActive(true);
		}
		
		price.gameObject.SetActive(!data.owned);
	}
}
