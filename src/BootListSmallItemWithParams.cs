/*
 * A compact boot row that shows the boot's name and power and curve bars, scaled down from the ten
 * point stats. It also shows the store's localized price when the store knows the purchase id.
 */
using UnityEngine;

public class BootListSmallItemWithParams : BootListItem {
	
	public TextMesh bootName;
	public ValueBarTextured powerBar;
	public ValueBarTextured curveBar;

	public override void init(BootsData bootsData) {
		base.init(bootsData);

		data = bootsData;
		
		bootName.text = bootsData.name; 
		
		float showPower = bootsData.showPower / 10f;
		float showCurve = bootsData.showCurve / 10f;
		
		powerBar.init(StringsStore.retrieve("power")+":", showPower);
		curveBar.init(StringsStore.retrieve("curve")+":", showCurve);

		PurchasableItem item = Unibiller.GetPurchasableItemById(bootsData.purchaseId);
		
		if (item != null) {
			price.text = item.localizedPriceString;
		}
	}
}
