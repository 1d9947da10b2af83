/*
 * Shows a store screen offering three time-token packs, each labelled with its token count and the
 * store's localized price, and turns a buy press into an in-app purchase. As soon as one pack is
 * pressed, the buy handlers are detached, and they are re-attached only when the result popup is
 * dismissed, so only one purchase runs at a time. Purchase results arrive through static events on
 * Unibiller and UnibillerCheck, which stay subscribed from init until the back button is pressed.
 * A success, a cancel or a failure each opens a single OK popup, held in warningOverlay.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TimeAttackUpsellOverlay : MonoBehaviour
{
	/// <summary>
	/// Invoked after the purchase-event subscriptions are dropped, leaving the parent to decide
	/// what leaving the screen means.
	/// </summary>
	public Action onBackButtonClick;

	public TextMesh message;
	public Button backButton;
	public Transform backButtonAnchor;
	public CCText anyPurchaseText;

	public TimeAttackUpsellItem item01;
	public TimeAttackUpsellItem item02;
	public TimeAttackUpsellItem item03;

	/// <summary>
	/// Set when a popup is created; while it compares non-null, further showWarning calls do
	/// nothing. Unity reports a destroyed object as equal to null, so after dismissal the next
	/// showWarning builds a fresh popup.
	/// </summary>
	private WarningOkOverlay warningOverlay;

	public void init()
	{
		// Pins the back button to the screen's top-left corner while keeping its own depth.
		backButtonAnchor.transform.position = new Vector3(Dimensions.left, Dimensions.top, backButtonAnchor.position.z);

		message.text = StringsStore.retrieve("timeTokenText");
		anyPurchaseText.Text = StringsStore.retrieve("anyPurchaseMessage");

		// These locals shadow the fields of the same name, so in the lines below, this.itemNN is
		// the on-screen row and itemNN is the store product.
		PurchasableItem item01 = Unibiller.GetPurchasableItemById(PurchaseIds.TimeToken5);
		PurchasableItem item02 = Unibiller.GetPurchasableItemById(PurchaseIds.TimeToken20);
		PurchasableItem item03 = Unibiller.GetPurchasableItemById(PurchaseIds.TimeToken50);

		// All three packs share one template, with every "#" replaced by that pack's token count
		// (5, 20 or 50).
		string itemAmount01 = StringsStore.retrieve("timeTokens1").Replace("#", "5");
		string itemAmount02 = StringsStore.retrieve("timeTokens1").Replace("#", "20");
		string itemAmount03 = StringsStore.retrieve("timeTokens1").Replace("#", "50");

		// Each row's label is the amount text, a space, then the product's localized price.
		this.item01.init(itemAmount01 + " " + item01.localizedPriceString);
		this.item02.init(itemAmount02 + " " + item02.localizedPriceString);
		this.item03.init(itemAmount03 + " " + item03.localizedPriceString);

		// When offline, the buy buttons are hidden and a network warning appears at once, but the
		// listeners below are still attached.
		if (!JsonRequest.isOnline)
		{
            this.item01.buyButton.gameObject.SetActive(false);
            this.item02.buyButton.gameObject.SetActive(false);
            this.item03.buyButton.gameObject.SetActive(false);
			this.showWarning(StringsStore.retrieve("networkNotConnected"));
		}

		this.addItemListeners();
		this.backButton.click += onBackButtonClicked;
		this.addUnibillerListeners();
	}

	/// <summary>
	/// Store failures and validation failures both lead to onFailed, while success is handled only
	/// once UnibillerCheck reports validation complete. These are static events, so the handlers
	/// stay attached until removeUnibillerListeners runs from the back button.
	/// </summary>
	private void addUnibillerListeners()
	{
		Unibiller.onPurchaseCancelled += onCancelled;
		Unibiller.onPurchaseFailed += onFailed;
		UnibillerCheck.onValidationComplete += onPurchased;
		UnibillerCheck.onValidationFailed += onFailed;
	}

	private void removeUnibillerListeners()
	{
		Unibiller.onPurchaseCancelled -= onCancelled;
		Unibiller.onPurchaseFailed -= onFailed;
		UnibillerCheck.onValidationComplete -= onPurchased;
		UnibillerCheck.onValidationFailed -= onFailed;
	}

	private void addItemListeners()
	{
		item01.onBuyButtonClick += onItem01BuyButtonClicked;
		item02.onBuyButtonClick += onItem02BuyButtonClicked;
		item03.onBuyButtonClick += onItem03BuyButtonClicked;
	}

	private void removeItemListeners()
	{
		item01.onBuyButtonClick -= onItem01BuyButtonClicked;
		item02.onBuyButtonClick -= onItem02BuyButtonClicked;
		item03.onBuyButtonClick -= onItem03BuyButtonClicked;
	}

	/// <summary>
	/// All three buy handlers are detached first, so a second press cannot start another purchase
	/// before the result popup is dismissed. When offline, the no-network event is logged in
	/// addition to the pressed-buy event, not instead of it.
	/// </summary>
	private void onItem01BuyButtonClicked()
	{
		this.removeItemListeners();

		if(!JsonRequest.isOnline)
		{
			FlurryAnalytics.logEventWithParameters("In-App purchase no network", new Dictionary<string, string>() { { "id", PurchaseIds.TimeToken5 } }, false);
		}

		FlurryAnalytics.logEventWithParameters("In-App purchase pressed buy", new Dictionary<string, string>() { { "id", PurchaseIds.TimeToken5 } }, false);

		Unibiller.initiatePurchase(PurchaseIds.TimeToken5, string.Empty);
	}

	/// <summary>
	/// Same flow as the first pack, for the 20-token product.
	/// </summary>
	private void onItem02BuyButtonClicked()
	{
		this.removeItemListeners();

		if(!JsonRequest.isOnline)
		{
			FlurryAnalytics.logEventWithParameters("In-App purchase no network", new Dictionary<string, string>() { { "id", PurchaseIds.TimeToken20 } }, false);
		}

		FlurryAnalytics.logEventWithParameters("In-App purchase pressed buy", new Dictionary<string, string>() { { "id", PurchaseIds.TimeToken20 } }, false);

		Unibiller.initiatePurchase(PurchaseIds.TimeToken20, string.Empty);
	}

	/// <summary>
	/// Same flow as the first pack, for the 50-token product.
	/// </summary>
	private void onItem03BuyButtonClicked()
	{
		this.removeItemListeners();

		if(!JsonRequest.isOnline)
		{
			FlurryAnalytics.logEventWithParameters("In-App purchase no network", new Dictionary<string, string>() { { "id", PurchaseIds.TimeToken50 } }, false);
		}

		FlurryAnalytics.logEventWithParameters("In-App purchase pressed buy", new Dictionary<string, string>() { { "id", PurchaseIds.TimeToken50 } }, false);

		Unibiller.initiatePurchase(PurchaseIds.TimeToken50, string.Empty);
	}

	private void onBackButtonClicked()
	{
		this.removeUnibillerListeners();

		if (onBackButtonClick != null)
		{
			this.onBackButtonClick();
		}
	}

	/// <summary>
	/// Variant used for the success message; passing string.Empty there replaces the default
	/// heading that WarningOkOverlay.init sets.
	/// </summary>
	private void showWarning(String message, String title)
	{
		backButton.click -= onBackButtonClick;

		if(warningOverlay == null)
		{
			warningOverlay = EntityManager.instance.instantiateWarningOkOverlay();
			warningOverlay.init(message, title);
			warningOverlay.onOkButtonClicked += warningOverlayOkButtonClick;
		}
	}

	private void showWarning(String message)
	{
		backButton.click -= onBackButtonClick;

		if(warningOverlay == null)
		{
			warningOverlay = EntityManager.instance.instantiateWarningOkOverlay();
			warningOverlay.init(message);
			warningOverlay.onOkButtonClicked += warningOverlayOkButtonClick;
		}
	}

	/// <summary>
	/// Runs only after validation completes; the has-purchased setting is stored even when item is
	/// null, though the analytics events need the item.
	/// </summary>
	private void onPurchased( PurchasableItem item )
	{
		if(item != null)
		{
//			do not remove this log!!!
			Debug.Log("Purchase OK: " + item.Id);
			FlurryAnalytics.logEventWithParameters("Bought - Time Tokens", new Dictionary<string, string>() { { "name", item.name } }, false);
			FlurryAnalytics.logEventWithParameters("In-App purchase bought", new Dictionary<string, string>() { { "id", item.Id } }, false);
		}
		SettingsStore.storeSetting<bool>(SettingsIds.hasPurchased, true);

		showWarning(StringsStore.retrieve("purchaseOk"), string.Empty);
	}


	private void onCancelled( PurchasableItem item )
	{
		showWarning(StringsStore.retrieve("purchaseCancelled"));
	}

	private void onFailed( PurchasableItem item )
	{
		showWarning(StringsStore.retrieve("purchaseFailed"));
		FlurryAnalytics.logEventWithParameters("In-App purchase failed", new Dictionary<string, string>() { { "id", item.Id } }, false);
	}

	/// <summary>
	/// Unsubscribes before destroying the popup, then restores the buy handlers so another pack can
	/// be bought.
	/// </summary>
	private void warningOverlayOkButtonClick()
	{
		warningOverlay.onOkButtonClicked -= warningOverlayOkButtonClick;
		backButton.click += onBackButtonClick;
		GameObject.Destroy(warningOverlay.gameObject);
		addItemListeners();
	}
}
