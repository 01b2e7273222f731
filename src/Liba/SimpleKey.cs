/*
 * Builds a Key directly from its time and value fields.
 */
namespace Liba
{
	public class SimpleKey<T> : Key<T>
	{
		public SimpleKey(float time, T value)
		{
			this.time = time;
			this.value = value;
		}
	}
}
