using System.Collections.Generic;

namespace Evrerel.Interface.Menu
{
	/// <summary>
	/// A group of menu rows under a title (a localization key; empty for none).
	/// </summary>
	public class MenuSection
	{
		public string Title;
		public readonly List<MenuItem> Items = new List<MenuItem>();

		public int ItemsNumber
		{
			get { return Items.Count; }
		}
	}
}
