using System;
using System.IO;
using UnityEngine;

namespace AppTests
{
	/// <summary>
	/// Starts the program as Main does, in a data folder of its own, and keeps what it prints.
	/// </summary>
	public class Start : IDisposable
	{
		readonly StringWriter log = new StringWriter();
		readonly TextWriter console = Console.Out;

		public Start()
		{
			Application.DataRoot = Path.Combine(Path.GetTempPath(), "AppTests", Guid.NewGuid().ToString());
			PlayerPrefs.Reload();
			AndroidPermissions.Denied.Clear();
			Console.SetOut(log);
		}

		public string Log
		{
			get { return log.ToString(); }
		}

		public void Boot()
		{
			MouseManager.UnregisterAll();
			Program.Boot();
		}

		public void Frames(int count)
		{
			for (int i = 0; i < count; i++)
				Player.Frame();
		}

		public int Count(string text)
		{
			int n = 0;
			for (int at = Log.IndexOf(text); at >= 0; at = Log.IndexOf(text, at + 1))
				n++;
			return n;
		}

		public void Dispose()
		{
			Player.Reset();
			Console.SetOut(console);
			Directory.Delete(Application.DataRoot, true);
		}
	}
}
