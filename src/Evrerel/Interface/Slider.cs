using System;
using UnityEngine;

namespace Evrerel.Interface
{
	/// <summary>
	/// A horizontal slider: Progress runs from 0 at its left edge to 1 at its right. A touch moves it to the
	/// finger and calls OnChanged, with moving true until the finger lifts.
	/// </summary>
	public class Slider : Control
	{
		public Action<Slider, float, bool> OnChanged;
		public float Progress;

		public override void OnBegin(Vector2 pos)
		{
			Seek(pos);
		}

		public override void OnMove(Vector2 pos, Vector2 deltaPos)
		{
			Seek(pos);
		}

		public override void OnClick(Vector2 clickPos)
		{
		}

		public override void OnEnd()
		{
			if (OnChanged != null)
				OnChanged(this, Progress, false);
		}

		void Seek(Vector2 pos)
		{
			Progress = Mathf.Clamp01((pos.x - screenRect.x) / screenRect.width);
			if (OnChanged != null)
				OnChanged(this, Progress, true);
		}
	}
}
