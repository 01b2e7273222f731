namespace Evrerel.Interface
{
	/// <summary>
	/// The area that lists are seen through; laid out like any Control.
	/// </summary>
	public class ClippingPanel : Control
	{
	}
}
