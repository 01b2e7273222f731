// Stand-in for the Facebook SDK for Unity (Facebook.Unity): a sign-in and analytics service, not rebuilt; Init reports at once.
using System;

namespace Facebook.Unity
{
	public static class FB
	{
		public static void Init(Action onInitComplete)
		{
			onInitComplete();
		}

		public static void ActivateApp()
		{
			Console.WriteLine("FB.ActivateApp");
		}
	}
}
