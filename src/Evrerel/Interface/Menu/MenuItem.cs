using System;

namespace Evrerel.Interface.Menu
{
	/// <summary>
	/// A row of the menu: its text (a localization key), icon name in the menu atlas, the name of a button
	/// at its side, and the command a tap runs (none for a row that only shows text).
	/// </summary>
	public class MenuItem
	{
		public string Text;
		public string Icon;
		public string Button;
		public Action<IMenu> Action;
	}
}
