/*
 * Validates store purchases. init must run first: it creates the validator list and subscribes to
 * Unibiller's purchase event. Each completed purchase creates a PurchaseValidator. For Apple or
 * Google, it posts the receipt with the product and player id to the validation endpoint; any
 * other store is reported valid at once. A reply whose status is "success" raises
 * onValidationComplete; any other reply removes the transaction and raises onValidationFailed. A
 * request failure still raises onValidationComplete.
 */
using System;
using System.Collections.Generic;
using System.Json;
using UnityEngine;

public class UnibillerCheck
{
	
	private const string url = "/api/soccer/validation/purchase";
	/// <summary>
	/// Keeps each pending validator referenced until its request answers.
	/// </summary>
	private static List<PurchaseValidator> validators;

	public static event Action<PurchasableItem> onValidationComplete;
	public static event Action<PurchasableItem> onValidationFailed;
	
	public static void init()
	{
		validators = new List<PurchaseValidator>();		
		
		Unibiller.onPurchaseCompleteEvent += purchaseComplete;
	}

	private static void purchaseComplete(PurchaseEvent e)
	{
		validators.Add(new PurchaseValidator(e));
	}

	private class PurchaseValidator
	{
		private PurchasableItem item;
		
		public PurchaseValidator(PurchaseEvent e)
		{
			string receipt = e.Receipt;	
			JsonObject v0 = new JsonObject();
			if(Unibiller.BillingPlatform == Unibill.Impl.BillingPlatform.AppleAppStore)
			{
				v0.Add("store", "apple");
				v0.Add("isBase64Encoded", true);
			}
			else if(Unibiller.BillingPlatform == Unibill.Impl.BillingPlatform.GooglePlay)
			{
				// A Google receipt is JSON holding "json" and "signature" fields; the inner json
				// becomes the receipt sent, and the signature travels separately.
				JsonValue v1 = JsonValue.Parse(receipt);
				receipt = v1["json"];
				v0.Add("store", "google");
				v0.Add("signature", v1["signature"]);
			}
			else
			{
				item = e.PurchasedItem;
				if(onValidationComplete != null)
				{
					onValidationComplete(item);
				}
				
			    validators.Remove(this);
				return;
			}

			item = e.PurchasedItem;
			int playerId = SettingsStore.retrieveSetting<int>(SettingsIds.playerId);
			v0.Add("productId", item.Id);
			v0.Add("receipt", receipt);
			v0.Add("userId", playerId);
			
			JsonRequest v2 = new JsonRequest();
			v2.complete += this.success;
			v2.failed += this.failure;
			v2.postRequest(url, v0);
		}

		private void success(JsonValue json)
		{
			if(json.ContainsKey("status") && json["status"] == "success")
			{
				Debug.Log("Purchase Valid");
				if(onValidationComplete != null)
				{
					onValidationComplete(item);
				}
			}
			else
			{
				Unibiller.removeTransaction(item);
				Debug.Log("Purchase Invalid");
				if(onValidationFailed != null)
				{
					onValidationFailed(item);
				}
			}
			validators.Remove(this);
		}

		/// <summary>
		/// A failed request is reported as complete, not failed, so the item stays granted.
		/// </summary>
		private void failure(string error)
		{
			Debug.Log("Purchase validation failed");
			if(onValidationComplete != null)
			{
				onValidationComplete(item);
			}
			validators.Remove(this);
		}
	}
}
