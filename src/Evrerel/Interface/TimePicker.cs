using System;
using UnityEngine;

namespace Evrerel.Interface
{
	/// <summary>
	/// The date picker of the time controls: the date shown, the selected time unit (mode 0 to 4),
	/// and whether it is open.
	/// </summary>
	public class TimePicker : MonoBehaviour
	{
		public Action<TimePicker, int> OnModeChanged;
		public Action<TimePicker, string> OnButtonClick;

		int _mode;

		public double JD { get; set; }

		public bool NowOpened { get; set; }

		public bool Opened { get; private set; }

		public void OpenImmediately(bool open)
		{
			Opened = open;
		}

		public int GetSelectedMode()
		{
			return _mode;
		}

		public void SetSelectedMode(int mode)
		{
			_mode = mode;
		}
	}
}
