/*
 * Builds and runs the boot store menu. It lays out one row per boot inside a scroll pane, starts
 * purchases and restores through Unibiller, and shows one OK overlay for results and network
 * errors. Clicks on a row reach onBuyButtonClicked or onUseButtonClicked. The store callbacks are
 * hooked only when online and unhooked on back; they refresh every row and hide the loading icon.
 * init must run before tweenIn, because it records the resting positions that tweenIn slides
 * elements back to.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BootRoomMenu : Menu {

	const float bigBoxHeight = 858f;
	const float smallBoxHeight = 495f;

	const float gap = 125f;

	/// <summary>
	/// Centre distance between two large rows: 858 + 125 = 983.
	/// </summary>
	float largeSizeY
	{
		get {
			return bigBoxHeight+gap;
		}
	}

	/// <summary>
	/// Centre distance from a large row to a small one: 429 + 247.5 + 125 = 801.5.
	/// </summary>
	float largeToSmallSizeY
	{
		get {
			return bigBoxHeight*0.5f + smallBoxHeight*0.5f+gap;
		}
	}

	/// <summary>
	/// Centre distance between two small rows: 495 + 125 = 620.
	/// </summary>
	float smallToSmallSizeY
	{
		get {return smallBoxHeight + gap;}
	}

	public Button restorePurchasesButton;
	public GameObject loadingIcon;

	public CCText anyPurchaseText;

	public GameObject title;

	/// <summary>
	/// Rows follow the order of BootsStore.retrieveBoots, and each row's index decides its kind and
	/// place.
	/// </summary>
	BootListItem[] items;

	Scroll scrollPane;

	Vector3 scrollPanePos;
	Vector3 anyPurchasePos;
	Vector3 backButtonPos;
	Vector3 titlePos;

	WarningOkOverlay warningOverlay;

	public override void init() {
		base.init();

		restorePurchasesButton.setText(StringsStore.retrieve("restorePurchaces"));

		anyPurchaseText.Text = StringsStore.retrieve("anyPurchaseMessage");

		BootsData[] bootsData = BootsStore.retrieveBoots();

		items = new BootListItem[bootsData.Length];

		// Scrollable height of the list. With five boots it is 983 * 3 + 801.5 * 2 + 801.5 / 3 +
		// 300, about 5119.
		float sizey = (largeSizeY*(float)(bootsData.Length-2)) + largeToSmallSizeY * 2f + largeToSmallSizeY/3.0f + 300f;

		Rect viewRect = new Rect(-Dimensions.screenWidth*0.5f, -sizey, Dimensions.screenWidth, sizey);
		Rect boxRect = new Rect(-Dimensions.screenWidth*.5f, -Dimensions.screenHeight*.5f, Dimensions.screenWidth, Dimensions.screenHeight);

		scrollPane = new GameObject("scroll").AddComponent<Scroll>();
		scrollPane.transform.parent = transform;
		// The pane starts at y 1200, the same offset that tweenIn scrolls back to once the slide
		// ends.
		scrollPane.transform.localPosition = new Vector3(0f,1200f,0f);
		scrollPane.init(scrollPane.gameObject, viewRect, boxRect);

		float curPosY = 0.0f;

		float baseY = -700.0f;

		// The first boot is a small row with an empty description, so its price is not filled from
		// the store.
		items[0] = createSmallItem(bootsData[0], baseY, string.Empty);

		for (int i=1; i<bootsData.Length-2; i++) {
			// Rows 1 to Length - 3 are large. With five boots, row 1 sits at -700 - 801.5 =
			// -1501.5 and row 2 at -2484.5.
			curPosY = baseY - ((i-1)) * largeSizeY - largeToSmallSizeY;
			
			items[i] = createLargeItem(bootsData[i], curPosY);
		}

		// Steps down from the last large row to the small row with stats, at -3286 with five
		// boots. The last boot follows 620 lower, at -3906, with the limited edition text.
		curPosY -= largeToSmallSizeY;

		items[bootsData.Length-2] = createSmallItemWithParams(bootsData[bootsData.Length-2], curPosY);

		curPosY-= smallToSmallSizeY;

		items[bootsData.Length-1] = createSmallItem(bootsData[bootsData.Length-1], curPosY, StringsStore.retrieve("limitedEditionboot"));

		// The restore button goes a shorter step below the last row, about -4351 with five boots.
		curPosY-= largeToSmallSizeY/1.8f;

		restorePurchasesButton.transform.parent = scrollPane.transform;
		restorePurchasesButton.transform.localPosition = new Vector3(0f,curPosY,-0.5f);

		loadingIcon.SetActive(false);

		restorePurchasesButton.click += onRestorePurchasesClicked;
		backButton.click += onBackButtonClicked;

		// Offline, every row drops its price and unowned rows hide their buy button. No store
		// listeners are added, so no purchase callbacks reach this menu.
		if(!JsonRequest.isOnline) {
			foreach(BootListItem item in items) {
				item.disableForOffline();
			}

			showWarning(StringsStore.retrieve("networkNotConnected"), string.Empty);
		}
		else {
			addUnibillerListeners();
		}

		if (SettingsStore.retrieveSetting<bool>(SettingsIds.hasToVisitBootRoom)) {
			// Opening the menu clears the flag that asks the player to visit it.
			SettingsStore.storeSetting(SettingsIds.hasToVisitBootRoom, false);
		}

		// World positions saved as the resting places that tweenIn returns each element to.
		scrollPanePos = scrollPane.transform.position;
		anyPurchasePos = anyPurchaseText.transform.position;
		backButtonPos = backButton.transform.position;
		titlePos = title.transform.position;
	}

	public override IEnumerator tweenIn() {
		App.instance.hideBanner();

		tweening = true;

		//Set the scroll pane at the bottom
		scrollPane._enableScroll = false;
		scrollPane.transform.position = TweenHelper.getTargetPosition(scrollPane.transform.position, TweenHelper.instance.bottom, TweenHelper.TargetType.JUST_Y);

		// The text moves off screen to the right, and the back button and title to the left, each
		// keeping its other coordinates.
		anyPurchaseText.transform.position = TweenHelper.getTargetPosition(anyPurchaseText.transform.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X);
		backButton.transform.position = TweenHelper.getTargetPosition(backButton.transform.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X);
		title.transform.position = TweenHelper.getTargetPosition(title.transform.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X);
		
		GoTweenFlow flow = new GoTweenFlow();
		
		//Slide all scrollPane
		flow.insert(0, createPosTween(scrollPane.transform, scrollPanePos));
		flow.insert(0.05f, createPosTween(anyPurchaseText.transform, anyPurchasePos));
		flow.insert(0.1f, createPosTween(backButton.transform, backButtonPos));
		flow.insert(0.15f, createPosTween(title.transform, titlePos));

		flow.play();

		// Polls once per frame until the flow completes, so anything waiting on this coroutine
		// resumes only after the slide.
		while(flow.state != GoTweenState.Complete) {
			yield return null;
		}
		
		flow.destroy();
		
		scrollPane._enableScroll = true;
		scrollPane.scrollToInstantly(0.0f, 1200.0f);

		// From here the title is a child of the pane, so it scrolls with the rows.
		title.transform.parent = scrollPane.transform;

		tweening = false;
	}

	public override IEnumerator tweenOut() {

		tweening = true;

		scrollPane._enableScroll = false;

		// Detached so the title slides left on its own instead of also following the pane
		// downward.
		title.transform.parent = null;

		GoTweenFlow flow = new GoTweenFlow();

		flow.insert(0.05f, createPosTween(scrollPane.transform, TweenHelper.getTargetPosition(scrollPane.transform.position, TweenHelper.instance.bottom, TweenHelper.TargetType.JUST_Y)));
		flow.insert(0.1f, createPosTween(anyPurchaseText.transform, TweenHelper.getTargetPosition(anyPurchaseText.transform.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X)));
		flow.insert(0.15f, createPosTween(backButton.transform, TweenHelper.getTargetPosition(backButton.transform.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X)));
		flow.insert(0.2f, createPosTween(title.transform, TweenHelper.getTargetPosition(title.transform.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X)));

		flow.play();

		while(flow.state != GoTweenState.Complete) {
			yield return null;
		}

		flow.destroy();

		title.transform.parent = scrollPane.transform;

		tweening = false;
	}

	/// <summary>
	/// Each create method instantiates a prefab, places it inside the pane at depth -0.5, and wires
	/// its clicks to this menu.
	/// </summary>
	BootListItem createLargeItem(BootsData data, float posy) {
		BootListItem item = MenuManager.instance.instantiateBootListLargeItem();
		item.init(data);
		item.transform.parent = scrollPane.transform;
		item.transform.localPosition = new Vector3(0f, posy, -0.5f);
		
		item.onBuyButtonClick += onBuyButtonClicked;
		item.onUseButtonClick += onUseButtonClicked;

		return item;
	}

	BootListItem createSmallItemWithParams(BootsData data, float posy) {
		BootListItem item = MenuManager.instance.instantiateBootListSmallItemWithParams();
		item.init(data);
		item.transform.parent = scrollPane.transform;
		item.transform.localPosition = new Vector3(0f, posy, -0.5f);
		
		item.onBuyButtonClick += onBuyButtonClicked;
		item.onUseButtonClick += onUseButtonClicked;

		return item;
	}

	BootListItem createSmallItem(BootsData data, float posy, string description) {
		BootListItem item = MenuManager.instance.instantiateBootListSmallItem();
		(item as BootListSmallItem).init(data, description);
		item.transform.parent = scrollPane.transform;
		item.transform.localPosition = new Vector3(0f, posy, -0.5f);
		
		item.onBuyButtonClick += onBuyButtonClicked;
		item.onUseButtonClick += onUseButtonClicked;
		
		return item;
	}

	void addUnibillerListeners() {
		Unibiller.onTransactionsRestored += onTransactionsRestored;
		Unibiller.onPurchaseCancelled += onCancelled;
		Unibiller.onPurchaseFailed += onFailed;

		UnibillerCheck.onValidationComplete += onPurchased;
		UnibillerCheck.onValidationFailed += onFailed;
	}

	/// <summary>
	/// These events are reached through the types rather than an instance. Without this they would
	/// keep calling this menu after it is left.
	/// </summary>
	void removeUnibillerListeners() {
		Unibiller.onTransactionsRestored -= onTransactionsRestored;
		Unibiller.onPurchaseCancelled -= onCancelled;
		Unibiller.onPurchaseFailed -= onFailed;
		
		UnibillerCheck.onValidationComplete -= onPurchased;
		UnibillerCheck.onValidationFailed -= onFailed;
	}

	void updateBootData() {
		for (int i=0; i<items.Length; i++) {
			items[i].updateBootData();
		}
	}

	void onBuyButtonClicked(string bootPurchaseId) {

		// The loading icon stays up until a purchase, cancel, failure or restore callback hides
		// it.
		loadingIcon.SetActive(true);

		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("id", bootPurchaseId);
		FlurryAnalytics.logEventWithParameters("In-App purchase pressed buy", parameters, false);

		// Being offline only adds a second log event; the purchase is still started below.
		if(!JsonRequest.isOnline) {
			parameters = new Dictionary<string, string>();
			parameters.Add("id", bootPurchaseId);
			FlurryAnalytics.logEventWithParameters("In-App purchase no network", parameters, false);
		}

		Unibiller.initiatePurchase (bootPurchaseId, string.Empty);
	}

	void onUseButtonClicked(string bootId) {
		// Storing the id before the refresh makes the chosen row show the in-use marker and the
		// previous one show its use button again.
		SettingsStore.storeSetting(SettingsIds.bootId, bootId);
		
		updateBootData();
	}

	void onRestorePurchasesClicked () {
		loadingIcon.SetActive(true);
		Unibiller.restoreTransactions();
	}

	void onBackButtonClicked () {
		removeUnibillerListeners();
		App.instance.tweenBack();
	}

	void onTransactionsRestored (bool success) {
		updateBootData();
		loadingIcon.SetActive(false);
		
		showWarning(StringsStore.retrieve(success ? "restoreTransactionsOk" : "restoreTransactionsFailed"), string.Empty);

		// Sets the purchased flag when any store item has a purchase count above zero, whether or
		// not the restore succeeded.
		if (hasPurchased()) {
			SettingsStore.storeSetting(SettingsIds.hasPurchased, true);
		}

		FlurryAnalytics.logEvent("In-App purchase restored", false);
	}

	void onPurchased(PurchasableItem item) {

		// A null item skips only the logging; the achievement, the purchased flag and the refresh
		// still happen.
		if (item != null) {
			Debug.Log ("Purchase OK: " + item.Id);
			Debug.Log ("Name: " + item.name);
			
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("bootName", item.name);
			FlurryAnalytics.logEventWithParameters("Bought - Boots", parameters, false);
			
			parameters = new Dictionary<string, string>();
			parameters.Add("id", item.Id);
			FlurryAnalytics.logEventWithParameters("In-App purchase bought", parameters, false);
		}

		SSAchievementManager.instance.updateAchievement(AchievementIds.swag, 100f);

		SettingsStore.storeSetting(SettingsIds.hasPurchased, true);

		updateBootData();
		loadingIcon.SetActive(false);

		showWarning(StringsStore.retrieve("purchaseOk"), string.Empty);
	}

	void onCancelled(PurchasableItem item) {
		updateBootData();
		loadingIcon.SetActive(false);
		showWarning(StringsStore.retrieve("purchaseCancelled"), string.Empty);
	}

	void onFailed(PurchasableItem item) {
		updateBootData();
		loadingIcon.SetActive(false);

		showWarning(StringsStore.retrieve("purchaseFailed"), string.Empty);

		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("id", item.Id);
		FlurryAnalytics.logEventWithParameters("In-App purchase failed", parameters, false);
	}

	void showWarning(string message, string title) {

		// The back button stops responding while an overlay is up and is restored by the OK
		// handler.
		backButton.click -= onBackButtonClicked;

		// Only one overlay exists at a time, so a warning raised while one is open is dropped.
		// Unity's null check treats a destroyed overlay as null, so the next warning builds a new
		// one.
		if(warningOverlay == null) {
			warningOverlay = MenuManager.instance.instantiateWarningOkOverlay();
			warningOverlay.init(message, title);
			warningOverlay.onOkButtonClicked += warningOverlayOkButtonClick;
		}
	}

	void warningOverlayOkButtonClick() {

		backButton.click += onBackButtonClicked;

		// Dropping the subscribers before destroying releases this menu's handler from the
		// overlay.
		warningOverlay.onOkButtonClicked = null;
		Destroy(warningOverlay.gameObject);
	}

	/// <summary>
	/// Returns true as soon as any purchasable item has a purchase count above zero, and false when
	/// the store lists none.
	/// </summary>
	bool hasPurchased() {
		foreach (PurchasableItem item in Unibiller.AllPurchasableItems) {
			int count = Unibiller.GetPurchaseCount(item);

			if (count>0) {
				return true;
			}
		}

		return false;
	}
}
