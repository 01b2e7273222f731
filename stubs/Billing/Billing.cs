// Stand-in for the app store's billing service (Billing): prices from a fixed product list; a purchase answers "not bought" unless a test approves it; restore finds nothing.
using System;
using System.Collections.Generic;

public class Billing
{
	public enum PurchaseResult
	{
		Purchased,
		NotPurchased
	}

	static readonly Dictionary<string, string> prices = new Dictionary<string, string>
	{
		{ "slw.satellites", "$1.99" },
		{ "slw.all", "$4.99" }
	};

	static readonly HashSet<string> approved = new HashSet<string>();

	public static readonly Billing Instance = new Billing();

	public event Action<string, string> onBillingItemUpdated;
	public event Action<string, PurchaseResult> onPurchaseResult;
	public event Action<string[]> onRestoredItems;

	/// <summary>
	/// For tests only: the next purchase of this product goes through.
	/// </summary>
	public static void ApprovePurchase(string itemID)
	{
		approved.Add(itemID);
	}

	public void InitGoogle(string publicKey)
	{
	}

	public void getItemDetail(string itemID)
	{
		string price;
		if (prices.TryGetValue(itemID, out price) && onBillingItemUpdated != null)
		{
			onBillingItemUpdated(itemID, price);
		}
	}

	public void purchaseItem(string itemID)
	{
		bool bought = prices.ContainsKey(itemID) && approved.Remove(itemID);
		if (onPurchaseResult != null)
		{
			onPurchaseResult(itemID, bought ? PurchaseResult.Purchased : PurchaseResult.NotPurchased);
		}
	}

	public void restoreItems()
	{
		Console.WriteLine("Billing: restore found nothing");
		if (onRestoredItems != null)
		{
			onRestoredItems(new string[0]);
		}
	}
}
