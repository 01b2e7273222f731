using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The interface's styles by key (a SpriteText's colorTag): text colour and font size.
/// </summary>
public class Styles
{
	public static readonly Styles Instance = new Styles();

	readonly Dictionary<string, Color> colors = new Dictionary<string, Color>
	{
		{ "navigationTextColor", Color.white },
		{ "PanelContentInterface", new Color(0.85f, 0.85f, 0.85f, 1) }
	};

	public Color ColorByKey(string key)
	{
		Color color;
		return colors.TryGetValue(key, out color) ? color : Color.white;
	}

	public int FontSizeByKey(string key)
	{
		return 17;
	}
}
