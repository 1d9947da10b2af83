// Stand-in for the Unibill in-app billing plugin. Billing is not rebuilt: it answers unpaid.
// Nothing is owned and no currency is held until a caller credits it; a purchase fails. The
// items on sale, their names and prices are read from unibill-inventory.txt beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Unibill.Impl;

namespace Unibill.Impl
{
	public enum BillingPlatform
	{
		GooglePlay,
		AmazonAppstore,
		AppleAppStore
	}
}

public enum UnibillState
{
	SUCCESS,
	SUCCESS_WITH_ERRORS,
	CRITICAL_ERROR
}

public class PurchasableItem
{
	public string Id { get; private set; }
	public string name { get; private set; }
	public string localizedPriceString { get; private set; }

	internal PurchasableItem(string id, string name, string localizedPriceString)
	{
		Id = id;
		this.name = name;
		this.localizedPriceString = localizedPriceString;
	}
}

public class PurchaseEvent
{
	public PurchasableItem PurchasedItem { get; private set; }
	public string Receipt { get; private set; }
}

public static class Unibiller
{
	public static event Action<UnibillState> onBillerReady;
	public static event Action<PurchasableItem> onPurchaseCancelled;
	public static event Action<PurchasableItem> onPurchaseFailed;
	public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
	public static event Action<bool> onTransactionsRestored;

	static readonly PurchasableItem[] items = readInventory();
	static readonly Dictionary<string, decimal> balances = new Dictionary<string, decimal>();

	/// <summary>This build is the Android (Google Play) one.</summary>
	public static BillingPlatform BillingPlatform { get { return BillingPlatform.GooglePlay; } }

	public static PurchasableItem[] AllPurchasableItems { get { return items; } }

	static PurchasableItem[] readInventory()
	{
		string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "unibill-inventory.txt");
		List<PurchasableItem> list = new List<PurchasableItem>();
		foreach (string line in File.ReadAllLines(path))
		{
			string[] parts = line.Split('|');
			if (parts.Length == 3)
				list.Add(new PurchasableItem(parts[0], parts[1], parts[2]));
		}
		return list.ToArray();
	}

	public static void Initialise(object unused = null)
	{
		PluginRunner.later(() => { if (onBillerReady != null) onBillerReady(UnibillState.SUCCESS); });
	}

	public static PurchasableItem GetPurchasableItemById(string id)
	{
		return Array.Find(items, item => item.Id == id);
	}

	public static int GetPurchaseCount(string id)
	{
		return 0;
	}

	public static int GetPurchaseCount(PurchasableItem item)
	{
		return 0;
	}

	public static decimal GetCurrencyBalance(string currencyId)
	{
		decimal balance;
		balances.TryGetValue(currencyId, out balance);
		return balance;
	}

	public static void CreditBalance(string currencyId, decimal amount)
	{
		balances[currencyId] = GetCurrencyBalance(currencyId) + amount;
	}

	/// <summary>There is no store to pay: the purchase fails on a later frame.</summary>
	public static void initiatePurchase(string id, string developerPayload = "")
	{
		PurchasableItem item = GetPurchasableItemById(id) ?? new PurchasableItem(id, id, string.Empty);
		Debug.Log("Unibill: no store here, purchase of " + id + " failed");
		PluginRunner.later(() => { if (onPurchaseFailed != null) onPurchaseFailed(item); });
	}

	/// <summary>Succeeds with nothing restored.</summary>
	public static void restoreTransactions()
	{
		PluginRunner.later(() => { if (onTransactionsRestored != null) onTransactionsRestored(true); });
	}

	/// <summary>Nothing is ever bought here, so there is no transaction to take back.</summary>
	public static void removeTransaction(PurchasableItem item)
	{
	}
}
