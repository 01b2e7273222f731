using UnityEngine;

namespace Evrerel.Interface
{
	/// <summary>
	/// A button that is on or off: a click turns it over, then calls OnButtonClick.
	/// </summary>
	public class CheckBox : Button
	{
		bool on;

		public bool GetOn()
		{
			return on;
		}

		public void SetOn(bool value)
		{
			on = value;
		}

		public override void OnClick(Vector2 clickPos)
		{
			on = !on;
			base.OnClick(clickPos);
		}
	}
}
