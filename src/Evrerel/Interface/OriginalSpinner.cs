using System;
using UnityEngine;

namespace Evrerel.Interface
{
	/// <summary>
	/// The time ruler: a strip that the finger drags sideways and that keeps rolling at the speed it was let go
	/// with. The scale is the ruler's design units per JD for the unit picked; it is negative, so dragging to the
	/// left runs time forward. While it rolls it runs its value provider at SliderSpeed / scale JD per second, no
	/// faster than the provider's maximum speed, and it stops at a limit. In now mode the value follows the clock.
	/// </summary>
	public class OriginalSpinner : Control
	{
		const double RealTimeJDPerSecond = 1.0 / 86400.0;
		const float ReleaseWindow = 0.1f;

		public IValueProvider valueProvider;
		public Action OnChanged;

		float scale = -1;
		bool nowMode;
		bool paused;
		bool touched;
		float draggedX;
		float lastMoveTime;

		/// The ruler's speed in design units per second.
		public float SliderSpeed { get; set; }

		public void UpdateSliderScale(float value)
		{
			scale = value;
		}

		public void TurnNowMode(bool on)
		{
			nowMode = on;
			SliderSpeed = 0;
		}

		public void setJDPerSec(double jdPerSec, float value)
		{
			scale = value;
			SliderSpeed = (float)(jdPerSec * value);
		}

		public double getJDPerSec()
		{
			if (paused)
				return 0;
			return nowMode ? RealTimeJDPerSecond : SliderSpeed / scale;
		}

		/// The speed the finger gives while it holds the ruler.
		public double getTouchJDPerSec()
		{
			return touched ? getJDPerSec() : 0;
		}

		public void Pause()
		{
			paused = true;
		}

		public void Resume()
		{
			paused = false;
		}

		/// A touch grabs the ruler: it stops, and time leaves now mode.
		public override void OnBegin(Vector2 pos)
		{
			touched = true;
			draggedX = 0;
			SliderSpeed = 0;
			if (OnChanged != null)
				OnChanged();
		}

		public override void OnMove(Vector2 pos, Vector2 deltaPos)
		{
			draggedX += deltaPos.x / PixelScale;
			lastMoveTime = Time.time;
		}

		public override void OnEnd()
		{
			touched = false;
			if (Time.time - lastMoveTime > ReleaseWindow)
				SliderSpeed = 0;
		}

		public override void Update()
		{
			base.Update();
			if (valueProvider == null || paused)
				return;
			if (nowMode)
			{
				valueProvider.UpdateValue(TimeUtils.GetNowJD());
				return;
			}
			if (touched)
			{
				SliderSpeed = draggedX / Time.deltaTime;
				draggedX = 0;
			}
			float maxSpeed = valueProvider.GetMaxSpeed();
			if (maxSpeed > 0)
				SliderSpeed = Mathf.Clamp(SliderSpeed, -maxSpeed * Mathf.Abs(scale), maxSpeed * Mathf.Abs(scale));
			if (valueProvider.UpdateValue(valueProvider.GetValue() + getJDPerSec() * Time.deltaTime))
				SliderSpeed = 0;
		}
	}
}
