namespace Evrerel.Interface
{
	/// <summary>
	/// A value animated from a start to its target over a duration, advanced by Update. The call after the
	/// one that reaches the target ends the animation and calls OnFinish, so the caller has applied the
	/// target by then.
	/// </summary>
	public abstract class AnimatedEntity<T>
	{
		public delegate void OnFinishDelegate();

		public OnFinishDelegate OnFinish;
		public T target;

		T start;
		T current;
		float time;
		float duration;

		public bool Processing { get; private set; }

		public void StartAnimation(T target, T start, Curve curve = Curve.Linear, float duration = 0.25f)
		{
			this.target = target;
			this.start = current = start;
			this.duration = duration;
			time = 0;
			Processing = true;
		}

		public T Update(float dt)
		{
			if (Processing && time >= duration)
			{
				Processing = false;
				current = target;
				if (OnFinish != null)
					OnFinish();
			}
			else if (Processing)
			{
				time += dt;
				current = time >= duration ? target : Interpolate(start, target, time / duration);
			}
			return current;
		}

		protected abstract T Interpolate(T from, T to, float t);
	}
}
