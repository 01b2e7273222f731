using UnityEngine;

namespace Evrerel.Interface
{
	/// <summary>
	/// An on/off switch: a click turns it over and calls OnSwitcherClick.
	/// </summary>
	public class Switcher : Control
	{
		public delegate void OnSwitcherDelegate(Switcher who, bool on);

		public OnSwitcherDelegate OnSwitcherClick;

		bool on;

		public void SetOn(bool value, bool animated)
		{
			on = value;
		}

		public override void OnClick(Vector2 clickPos)
		{
			on = !on;
			if (OnSwitcherClick != null)
				OnSwitcherClick(this, on);
		}
	}
}
