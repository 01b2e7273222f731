using UnityEngine;

namespace Evrerel.Interface
{
	/// <summary>
	/// A screen rect that a panel covers, for the blur behind it.
	/// </summary>
	public struct RectInfo
	{
		public Rect rect;
	}
}
