namespace Evrerel.SolarWalk
{
	/// <summary>
	/// The panels of the main scene, as its panel manager knows them.
	/// </summary>
	public enum PanelType
	{
		Search,
		Info,
		Menu,
		Store,
		NagScreen,
		AlertOkCancel,
		AlertOk
	}
}
