using System;

namespace Evrerel
{
	public static class UriHelper
	{
		/// <summary>
		/// Keeps escaped characters such as %2F in the path as they are sent. .NET's Uri already
		/// leaves them escaped, so there is nothing to change.
		/// </summary>
		public static void ForceCanonicalPathAndQuery(Uri uri)
		{
		}
	}
}
