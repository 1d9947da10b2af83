/*
 * A large boot row that adds to the base row the boot's name, power and curve bars, and one line
 * per unlock condition. It also shows an or divider between the unlock lines and the price.
 */
using UnityEngine;

public class BootListLargeItem : BootListItem {

	const float itemSize = 85f;

	public TextMesh bootName;
	public TextMesh orText;
	public GameObject orDivider;
	public ValueBarTextured powerBar;
	public ValueBarTextured curveBar;

	public UnlockableItem unlockableItem;
	
	public override void init(BootsData bootsData) {
		base.init(bootsData);

		data = bootsData;

		bootName.text = bootsData.name; 

		// Stats are kept on a ten point scale, so a showPower of 7 fills the bar to 0.7.
		float showPower = bootsData.showPower / 10f;
		float showCurve = bootsData.showCurve / 10f;
		
		powerBar.init(StringsStore.retrieve("power")+":", showPower);
		curveBar.init(StringsStore.retrieve("curve")+":", showCurve);

		if (bootsData.unlockableIds.Length == 0) {
			unlockableItem.gameObject.SetActive(false);
		}
		else {
			float unlocked = ProgressStore.retrieveUnlockable(bootsData.unlockableIds[0]);
			// Only a stored value of exactly 1 counts as unlocked.
			bool bActive = (unlocked == 1f) ? true : false;
			
			unlockableItem.init(BootsHelpers.createUnlockableMessage(bootsData.unlockableIds[0]), bActive);
		}

		//Create more than 1 unlockable item if needed (unlokcable Item is the first one built, it appear at top)
		for(int i = 1 ; i < bootsData.unlockableIds.Length ; i++) {
			float unlocked2 = ProgressStore.retrieveUnlockable(bootsData.unlockableIds[i]);
			bool bActive2 = (unlocked2 == 1f) ? true : false;

			// Extra conditions are cloned from the first row and stacked below it. Clone i sits i
			// * 85 units lower, so the third condition lands 170 below the first.
			UnlockableItem item = ((GameObject)Instantiate(unlockableItem.gameObject)).GetComponent<UnlockableItem>();
			item.init(BootsHelpers.createUnlockableMessage(bootsData.unlockableIds[i]), bActive2);

			item.transform.parent = transform;
			item.transform.localPosition = new Vector3(unlockableItem.transform.localPosition.x, unlockableItem.transform.localPosition.y - i * itemSize, unlockableItem.transform.localPosition.z);
		}

		orText.text = StringsStore.retrieve("or");

		bool bOrActive = false;

		PurchasableItem purchasableItem = Unibiller.GetPurchasableItemById(bootsData.purchaseId);

		if (purchasableItem != null) {
			// When the store has no item for the purchase id, the price text keeps whatever it
			// held before.
			price.text = purchasableItem.localizedPriceString;
			// The divider shows only when the row has unlock conditions and the store gave a
			// non-empty price, so that both ways of getting the boot are on screen.
			bOrActive = (bootsData.unlockableIds.Length > 0 && price.text.Length >0) ;
		}

		orDivider.gameObject.SetActive(bOrActive);
	}
}
