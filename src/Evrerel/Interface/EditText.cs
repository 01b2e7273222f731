using System;
using UnityEngine;

namespace Evrerel.Interface
{
	/// <summary>
	/// A text field typed on the on-screen keyboard, which is up while the field is visible. Each change of
	/// the keyboard's text becomes the field's Text and is reported through OnTextChanged.
	/// </summary>
	public class EditText : Control
	{
		public event Action<EditText, string> OnTextChanged;

		TouchScreenKeyboard keyboard;

		public string Text { get; private set; }

		public void SetVisibility(bool visible)
		{
			if (visible && keyboard == null)
				keyboard = TouchScreenKeyboard.Open(Text ?? "");
			else if (!visible && keyboard != null)
			{
				keyboard.active = false;
				keyboard = null;
			}
		}

		public override void Update()
		{
			base.Update();
			if (keyboard != null && keyboard.text != (Text ?? ""))
			{
				Text = keyboard.text;
				if (OnTextChanged != null)
					OnTextChanged(this, Text);
			}
		}
	}
}
