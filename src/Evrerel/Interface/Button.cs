using System;
using UnityEngine;

namespace Evrerel.Interface
{
	/// <summary>
	/// A Control that calls OnButtonClick when it is clicked.
	/// </summary>
	public class Button : Control
	{
		public Action<Button> OnButtonClick;

		public override void OnClick(Vector2 clickPos)
		{
			if (OnButtonClick != null)
				OnButtonClick(this);
		}
	}
}
