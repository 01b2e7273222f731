/*
 * Wraps the caller's list of sections, held by reference, and answers counts and lookups by
 * section and row.
 */
using System.Collections.Generic;
using System.Linq;

namespace Evrerel.Interface.Menu
{
	/// <summary>
	/// The menu's sections and their rows, in order.
	/// </summary>
	public class MenuDefinition
	{
		readonly List<MenuSection> sections;

		public MenuDefinition(List<MenuSection> sections)
		{
			this.sections = sections;
		}

		public int SectionsNumber
		{
			get { return sections.Count; }
		}

		public int TotalItemsNumber
		{
			// Recomputed on every read by summing each section's ItemsNumber, so an empty menu
			// gives 0.
			get { return sections.Sum(s => s.ItemsNumber); }
		}

		public MenuSection GetSection(int section)
		{
			return sections[section];
		}

		/// <summary>
		/// A section number outside the list throws from the List indexer.
		/// </summary>
		public MenuItem GetItem(int section, int index)
		{
			return sections[section].Items[index];
		}
	}
}
