using System;

/// <summary>
/// Answers which sold items are unlocked. The satellites come with either product, the HD surfaces
/// only with the one that unlocks everything.
/// </summary>
public class StoreProvider
{
	public const string FullProduct = "slw.satellites";
	public const string AllProduct = "slw.all";

	public static Func<string> StoreKey;

	static StoreProvider instance;

	StoreProvider()
	{
		Billing.Instance.InitGoogle(StoreKey());
	}

	/// <summary>
	/// Made on first use, after RunApplication has set StoreKey.
	/// </summary>
	public static StoreProvider Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new StoreProvider();
			}
			return instance;
		}
	}

	public bool ItemInstalled(string item)
	{
		if (item == "Satellites" && StoreEntry.IsInstalled(FullProduct))
		{
			return true;
		}
		return (item == "Satellites" || item.StartsWith("HD")) && StoreEntry.IsInstalled(AllProduct);
	}
}
