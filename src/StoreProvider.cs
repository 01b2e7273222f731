using System;

public class StoreProvider
{
	public static Func<string> StoreKey;
}
