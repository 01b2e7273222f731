namespace Evrerel.Interface
{
	/// <summary>
	/// The spinning wheel shown while something loads; the code only shows or hides it.
	/// </summary>
	public class SimpleWaitWheel : Control
	{
	}
}
