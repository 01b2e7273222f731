using UnityEngine;

namespace Evrerel.Interface
{
	/// <summary>
	/// A line of text in the interface, sized by the style named in colorTag; its colour is not drawn.
	/// </summary>
	public class SpriteText : Control
	{
		public enum HorizontalAlignment
		{
			Left,
			Center,
			Right
		}

		public string colorTag;
		public float BaseCharacterSize = 1;

		public string Text { get; set; }

		public void SetColor(Color value)
		{
		}

		public void SetHorizontalAlignment(HorizontalAlignment value)
		{
		}

		/// The size in design units that the text is fitted to.
		public void SetExpectedWidthAndHeight(int width, int height)
		{
			DesignSize = new Vector2(width, height);
		}
	}
}
