using System;

public class StoreProvider
{
	public static Func<string> StoreKey;

	public static readonly StoreProvider Instance = new StoreProvider();

	/// <summary>
	/// Nothing has been bought: no purchase is recorded yet.
	/// </summary>
	public bool ItemInstalled(string item)
	{
		return false;
	}
}
