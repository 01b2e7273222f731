// Stand-in for the Google Play expansion-file (OBB) downloader: the expansion folder lies under the data path, and a
// fetch puts the main expansion file there as a finished download would.
using System.IO;
using UnityEngine;

public static class GooglePlayDownloader
{
	const string MainFileName = "main.1.obb";

	public static string GetExpansionFilePath()
	{
		string path = Path.Combine(Application.DataRoot, "obb");
		Directory.CreateDirectory(path);
		return path;
	}

	public static string GetMainOBBPath(string expansionFilePath)
	{
		string file = Path.Combine(expansionFilePath, MainFileName);
		return File.Exists(file) ? file : null;
	}

	public static void FetchOBB()
	{
		Debug.Log("GooglePlayDownloader: fetching the main expansion file");
		File.WriteAllBytes(Path.Combine(GetExpansionFilePath(), MainFileName), new byte[0]);
	}
}
