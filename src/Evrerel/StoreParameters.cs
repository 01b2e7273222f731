/*
 * Gives the store key, read from PublicBase64 each time it is accessed.
 */
namespace Evrerel
{
	public static class StoreParameters
	{
		public static string StoreKey
		{
			get { return GooglePublicKeys.PublicBase64; }
		}
	}
}
