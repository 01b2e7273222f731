using System;
using UnityEngine;

namespace Evrerel.Interface
{
	/// <summary>
	/// The speed slider of the time controls. It runs its value provider each frame: in now mode
	/// to the current date, otherwise by the slider's speed, SliderSpeed times the scale of the
	/// selected unit, in JD per second. Pause holds the value still.
	/// </summary>
	public class OriginalSpinner : MonoBehaviour
	{
		const double RealTimeJDPerSecond = 1.0 / 86400.0;

		public IValueProvider valueProvider;
		public Action OnChanged;

		float _scale = 1f;
		bool _nowMode;
		bool _paused;

		public float SliderSpeed { get; set; }

		public void UpdateSliderScale(float scale)
		{
			_scale = scale;
		}

		public void TurnNowMode(bool on)
		{
			_nowMode = on;
		}

		public void setJDPerSec(double jdPerSec, float scale)
		{
			_scale = scale;
			SliderSpeed = (float)(jdPerSec / scale);
		}

		public double getJDPerSec()
		{
			if (_paused)
			{
				return 0;
			}
			return _nowMode ? RealTimeJDPerSecond : SliderSpeed * _scale;
		}

		public double getTouchJDPerSec()
		{
			return 0;
		}

		public void Pause()
		{
			_paused = true;
		}

		public void Resume()
		{
			_paused = false;
		}

		void Update()
		{
			if (valueProvider == null || _paused)
			{
				return;
			}
			if (_nowMode)
			{
				valueProvider.UpdateValue(TimeUtils.GetNowJD());
			}
			else
			{
				valueProvider.UpdateValue(valueProvider.GetValue() + getJDPerSec() * Time.deltaTime);
			}
		}
	}
}
