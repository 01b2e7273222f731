namespace Liba
{
	/// <summary>
	/// A key of an envelope: its value from time (seconds) on.
	/// </summary>
	public class Key<T>
	{
		public float time;
		public T value;
	}
}
