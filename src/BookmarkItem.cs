using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A saved view as the search finds it: its name, id and the words it is found by.
/// </summary>
public class BookmarkItem
{
	public string Name;
	public string Id;
	public Texture Icon;
	public IEnumerable<string> Keywords;
}
