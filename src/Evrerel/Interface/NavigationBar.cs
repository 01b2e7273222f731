namespace Evrerel.Interface
{
	/// <summary>
	/// A panel's top bar with its title and buttons.
	/// </summary>
	public class NavigationBar : Control
	{
		/// Lays the bar out now, before its panel's first layout.
		public void ForceInit()
		{
			Layout(ParentControl);
		}
	}
}
