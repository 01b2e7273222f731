using System;
using System.IO;
using UnityEngine;

/// <summary>
/// One product of the store: its state, kept in a file named after the product under StorageDir,
/// and its price, as the billing service reports them.
/// </summary>
public class StoreEntry
{
	readonly string product;

	public event Action<StoreEntry> StateChanged;
	public event Action<StoreEntry> SellPriceChanged;
	public event Action<StoreEntry> BasePriceChanged;

	public StoreEntry(string product)
	{
		this.product = product;
		Billing.Instance.onBillingItemUpdated += OnItemUpdated;
		Billing.Instance.onPurchaseResult += OnPurchaseResult;
		Billing.Instance.onRestoredItems += OnRestoredItems;
	}

	public StoreItemState State { get; private set; }

	public UnlockMode UnlockMode
	{
		get { return UnlockMode.Buy; }
	}

	public string SellPrice { get; private set; }

	public bool SellPriceAvailable
	{
		get { return SellPrice != null; }
	}

	public static string StorageDir()
	{
		string dir = Path.Combine(Application.persistentDataPath, "Store");
		Directory.CreateDirectory(dir);
		return dir;
	}

	static string StatePath(string product)
	{
		return Path.Combine(StorageDir(), product + ".state");
	}

	public static bool IsInstalled(string product)
	{
		string path = StatePath(product);
		return File.Exists(path) && File.ReadAllText(path) == StoreItemState.Installed.ToString();
	}

	/// <summary>
	/// Reads the state from its file and asks the billing service for the price.
	/// </summary>
	public void LoadState()
	{
		State = IsInstalled(product) ? StoreItemState.Installed : StoreItemState.NotInstalled;
		Billing.Instance.getItemDetail(product);
	}

	/// <summary>
	/// Buys the product unless it is installed.
	/// </summary>
	public void PerformBasicAction()
	{
		if (State != StoreItemState.Installed)
		{
			Billing.Instance.purchaseItem(product);
		}
	}

	void OnItemUpdated(string itemID, string price)
	{
		if (itemID != product)
		{
			return;
		}
		SellPrice = price;
		if (SellPriceChanged != null)
		{
			SellPriceChanged(this);
		}
		if (BasePriceChanged != null)
		{
			BasePriceChanged(this);
		}
	}

	void OnPurchaseResult(string itemID, Billing.PurchaseResult result)
	{
		if (itemID == product && result == Billing.PurchaseResult.Purchased)
		{
			Install();
		}
	}

	void OnRestoredItems(string[] itemIDs)
	{
		if (Array.IndexOf(itemIDs, product) >= 0)
		{
			Install();
		}
	}

	void Install()
	{
		File.WriteAllText(StatePath(product), StoreItemState.Installed.ToString());
		State = StoreItemState.Installed;
		if (StateChanged != null)
		{
			StateChanged(this);
		}
	}
}
