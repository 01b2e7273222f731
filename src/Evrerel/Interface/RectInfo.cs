namespace Evrerel.Interface
{
	/// <summary>
	/// A screen area that a panel covers, for the blur behind it; nothing is drawn, so its bounds are not kept.
	/// </summary>
	public struct RectInfo
	{
	}
}
