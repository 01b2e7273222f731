using System.IO;
using UnityEngine;

public class StoreEntry
{
	public static string StorageDir()
	{
		string dir = Path.Combine(Application.persistentDataPath, "Store");
		Directory.CreateDirectory(dir);
		return dir;
	}
}
