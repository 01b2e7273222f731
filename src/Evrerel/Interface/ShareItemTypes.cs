namespace Evrerel.Interface
{
	/// <summary>
	/// The ways to share a picture of the screen, one row each in the share list.
	/// </summary>
	public enum ShareItemTypes
	{
		Email,
		Facebook,
		Gallery
	}
}
