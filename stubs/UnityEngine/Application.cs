// Stand-in for the Unity engine's Application (UnityEngine): an Android build whose paths lie in a data folder beside the output.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		/// The data folder; tests point it elsewhere.
		public static string DataRoot = Path.Combine(AppContext.BaseDirectory, "Data");

		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.Android; }
		}

		static string Folder(string name)
		{
			string path = Path.Combine(DataRoot, name);
			Directory.CreateDirectory(path);
			return path;
		}

		public static string dataPath
		{
			get { return Folder("app"); }
		}

		public static string persistentDataPath
		{
			get { return Folder("files"); }
		}

		public static string temporaryCachePath
		{
			get { return Folder("cache"); }
		}

		public static string streamingAssetsPath
		{
			get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
		}

		public static ThreadPriority backgroundLoadingPriority { get; set; }

		public static int targetFrameRate { get; set; }

		public static bool runInBackground { get; set; }

		public static AsyncOperation LoadLevelAdditiveAsync(string name)
		{
			Player.LoadScene(name, true);
			return new AsyncOperation();
		}

		public static void OpenURL(string url)
		{
			Console.WriteLine("OpenURL " + url);
		}

		public static void Quit()
		{
			Player.quit = true;
		}
	}
}
