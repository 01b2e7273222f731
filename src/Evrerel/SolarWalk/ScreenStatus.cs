namespace Evrerel.SolarWalk
{
	/// <summary>
	/// What a connected second display shows: the device's content on both, a mirror, or its own picture.
	/// </summary>
	public enum ScreenStatus
	{
		Both,
		Mirroring,
		TwoDisplays
	}
}
