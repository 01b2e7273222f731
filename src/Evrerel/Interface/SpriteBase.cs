namespace Evrerel.Interface
{
	/// <summary>
	/// A picture in the interface that the code only shows or hides.
	/// </summary>
	public class SpriteBase : Control
	{
	}
}
