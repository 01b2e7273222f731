using System;

namespace Evrerel.Interface
{
	/// <summary>
	/// The caption of what is selected, between a left and a right button (children "Caption", "LeftButton"
	/// and "RightButton").
	/// </summary>
	public class DynamicLabel : Control
	{
		public Action<Button> LeftButtonClicked;
		public Action<Button> RightButtonClicked;
		public float CaptionLimit;

		public string Caption
		{
			set { GetChild<SpriteText>("Caption").Text = value; }
		}

		public override void Awake()
		{
			base.Awake();
			GetChild<Button>("LeftButton").OnButtonClick = b =>
			{
				if (LeftButtonClicked != null)
					LeftButtonClicked(b);
			};
			GetChild<Button>("RightButton").OnButtonClick = b =>
			{
				if (RightButtonClicked != null)
					RightButtonClicked(b);
			};
		}

		public void HideLeftButton()
		{
			GetChild<Button>("LeftButton").SetActive(false);
		}
	}
}
