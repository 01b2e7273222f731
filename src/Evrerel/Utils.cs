using System;
using UnityEngine;

namespace Evrerel
{
	/// <summary>
	/// The helpers that files in the Evrerel namespaces reach as Utils.
	/// </summary>
	public static class Utils
	{
		public static string ReadAllText(string path)
		{
			return global::Utils.ReadAllText(path);
		}

		public static byte[] LoadBinaryFromStreamingAssets(string path)
		{
			return global::Utils.LoadBinaryFromStreamingAssets(path);
		}

		public static void ChangeStyleRecursively(Transform root, Func<string, Color> colorByKey, Func<string, int> fontSizeByKey)
		{
			global::Utils.ChangeStyleRecursively(root, colorByKey, fontSizeByKey);
		}
	}
}
