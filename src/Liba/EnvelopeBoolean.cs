using System.Collections.Generic;
using System.Linq;

namespace Liba
{
	/// <summary>
	/// An on/off value over time, given by keys in any order.
	/// </summary>
	public class EnvelopeBoolean
	{
		public readonly List<Key<bool>> Keys = new List<Key<bool>>();

		/// <summary>
		/// The value of the latest key at or before time (of keys at the same time, the one added last); before the
		/// first key, the first key's value; false without keys.
		/// </summary>
		public bool Evaluate(float time)
		{
			Key<bool> current = null;
			foreach (Key<bool> key in Keys.OrderBy(k => k.time))
				if (current == null || key.time <= time)
					current = key;
			return current != null && current.value;
		}
	}
}
