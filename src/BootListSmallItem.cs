/*
 * A compact boot row with a logo loaded by boot id and a description. The price is filled from the
 * store only when the description is not empty.
 */
using UnityEngine;

public class BootListSmallItem : BootListItem {

	public SpriteRenderer logo;

	public TextMesh descriptionMesh;

	public void init(BootsData bootsData, string description) {
		base.init(bootsData);

		descriptionMesh.text = description;

		logo.sprite = Resources.Load("BootsLogo/"+bootsData.id+"_logo", typeof(Sprite)) as Sprite;

		if (description != string.Empty) {
			PurchasableItem item = Unibiller.GetPurchasableItemById(bootsData.purchaseId);
			
			if (item != null) {
				price.text = item.localizedPriceString;
			}
		}
	}
}
