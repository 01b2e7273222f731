using System;
using UnityEngine;

namespace Evrerel.Interface
{
	/// <summary>
	/// The date of the time controls, as a calendar date in UTC, with the "Clock" button that opens the unit
	/// tabs (years, months, days, hours, minutes: modes 0 to 4) and the "Now" button, shown while time is not
	/// in now mode. The buttons report their name in lower case through OnButtonClick.
	/// </summary>
	public class TimePicker : Control
	{
		static readonly string[] Months = { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };
		public static readonly string[] ModeNames = { "Years", "Months", "Days", "Hours", "Minutes" };

		public Action<TimePicker, int> OnModeChanged;
		public Action<TimePicker, string> OnButtonClick;

		SpriteText date;
		TabControl modes;
		Button now;

		public override void Awake()
		{
			base.Awake();
			date = GetChild<SpriteText>("Date");
			now = GetChild<Button>("Now");
			modes = GetChild<TabControl>("Modes");
			now.OnButtonClick = ButtonClick;
			GetChild<Button>("Clock").OnButtonClick = ButtonClick;
			modes.OnElementSelected = (who, sender) =>
			{
				if (OnModeChanged != null)
					OnModeChanged(this, GetSelectedMode());
			};
			SetSelectedMode(ModeNames.Length - 1);
			OpenImmediately(false);
		}

		public double JD
		{
			set
			{
				int year, month;
				double day;
				TimeUtils.JDToCalendar(Math.Round(value * 1440) / 1440, out year, out month, out day);
				int minutes = (int)Math.Round((day - Math.Floor(day)) * 1440);
				date.Text = string.Format("{0} {1} {2}{3} {4:00}:{5:00}", (int)day, Months[month - 1],
					year > 0 ? year : 1 - year, year > 0 ? "" : " BC", minutes / 60, minutes % 60);
			}
		}

		public bool NowOpened
		{
			set { now.gameObject.SetActive(value); }
		}

		public bool Opened
		{
			get { return modes.gameObject.activeSelf; }
		}

		public void OpenImmediately(bool open)
		{
			modes.gameObject.SetActive(open);
		}

		public int GetSelectedMode()
		{
			CheckBox selected = modes.GetSelected();
			return selected != null ? Array.IndexOf(ModeNames, selected.name) : -1;
		}

		public void SetSelectedMode(int mode)
		{
			modes.SelectElement(ModeNames[mode]);
		}

		void ButtonClick(Button button)
		{
			if (button.name == "Clock")
				OpenImmediately(!Opened);
			if (OnButtonClick != null)
				OnButtonClick(this, button.name.ToLower());
		}
	}
}
