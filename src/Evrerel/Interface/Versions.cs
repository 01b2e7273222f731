using System.Reflection;

namespace Evrerel.Interface
{
	/// <summary>
	/// The app's bundle id, and the version and source commit it was built from.
	/// </summary>
	public static class Versions
	{
		public const string BundleId = "app.example.planets";

		static string[] Build
		{
			get { return typeof(Versions).Assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>().InformationalVersion.Split('+'); }
		}

		public static string Version
		{
			get { return Build[0]; }
		}

		public static string GitHash
		{
			get { return Build.Length > 1 ? Build[1].Substring(0, System.Math.Min(7, Build[1].Length)) : string.Empty; }
		}
	}
}
