using System;

namespace Evrerel.Interface
{
	/// <summary>
	/// A message panel: children "Title" and "Text", and the buttons "OkButton" and (when it has one)
	/// "CancelButton", each with its "label". A button's click calls OnAlert with it.
	/// </summary>
	public class Alert : Panel
	{
		public Action<Button> OnAlert;

		public string Title { get; set; }

		public string Text { get; set; }

		public string OkTitle { get; set; }

		public string CancelTitle { get; set; }

		public override void WillOpen()
		{
			base.WillOpen();
			GetChild<SpriteText>("Title").Text = Title;
			GetChild<SpriteText>("Text").Text = Text;
			SetButton("OkButton", OkTitle);
			SetButton("CancelButton", CancelTitle);
		}

		void SetButton(string name, string title)
		{
			Button button = GetChild<Button>(name);
			if (button == null)
				return;
			button.SetActive(title != null);
			button.GetChild<SpriteText>("label").Text = title;
			button.OnButtonClick = who =>
			{
				if (OnAlert != null)
					OnAlert(who);
			};
		}
	}
}
