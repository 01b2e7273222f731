using System;
using UnityEngine;

namespace Evrerel.Interface
{
	/// <summary>
	/// Applies the styles to the texts under a transform: each SpriteText with a colorTag takes that style's
	/// colour (and size).
	/// </summary>
	public static class UIUtils
	{
		public static void ColorizeRecursively(Transform root, Func<string, Color> colorByKey)
		{
			foreach (SpriteText text in root.GetComponentsInChildren<SpriteText>(true))
				if (!string.IsNullOrEmpty(text.colorTag))
					text.SetColor(colorByKey(text.colorTag));
		}

		public static void ChangeStyleRecursively(Transform root, Func<string, Color> colorByKey, Func<string, int> fontSizeByKey)
		{
			ColorizeRecursively(root, colorByKey);
			foreach (SpriteText text in root.GetComponentsInChildren<SpriteText>(true))
				if (!string.IsNullOrEmpty(text.colorTag))
					text.BaseCharacterSize = fontSizeByKey(text.colorTag);
		}
	}
}
