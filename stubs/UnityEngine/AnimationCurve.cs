// Stand-in for the Unity engine's AnimationCurve (UnityEngine): Hermite curve through sorted keys, clamped outside.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationCurve
	{
		readonly List<Keyframe> _keys = new List<Keyframe>();

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
		}

		public Keyframe[] keys
		{
			get { return _keys.ToArray(); }
			set
			{
				_keys.Clear();
				if (value != null)
				{
					_keys.AddRange(value);
					_keys.Sort((a, b) => a.time.CompareTo(b.time));
				}
			}
		}

		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			if (timeStart == timeEnd)
			{
				return new AnimationCurve(new Keyframe(timeStart, valueStart));
			}
			return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
		}

		// Returns the index of the new key, or -1 when a key already sits at that time.
		public int AddKey(Keyframe key)
		{
			int i = 0;
			while (i < _keys.Count && _keys[i].time < key.time)
			{
				i++;
			}
			if (i < _keys.Count && _keys[i].time == key.time)
			{
				return -1;
			}
			_keys.Insert(i, key);
			return i;
		}

		// The new key gets a smooth tangent: the slope between its neighbours, flat at either end.
		public int AddKey(float time, float value)
		{
			int i = AddKey(new Keyframe(time, value));
			if (i > 0 && i < _keys.Count - 1)
			{
				Keyframe prev = _keys[i - 1];
				Keyframe next = _keys[i + 1];
				float slope = (next.value - prev.value) / (next.time - prev.time);
				_keys[i] = new Keyframe(time, value, slope, slope);
			}
			return i;
		}

		public float Evaluate(float time)
		{
			if (_keys.Count == 0)
			{
				return 0f;
			}
			if (time <= _keys[0].time)
			{
				return _keys[0].value;
			}
			int last = _keys.Count - 1;
			if (time >= _keys[last].time)
			{
				return _keys[last].value;
			}
			int i = 1;
			while (_keys[i].time < time)
			{
				i++;
			}
			Keyframe k0 = _keys[i - 1];
			Keyframe k1 = _keys[i];
			float dt = k1.time - k0.time;
			float s = (time - k0.time) / dt;
			float s2 = s * s;
			float s3 = s2 * s;
			return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * dt * k0.outTangent + (-2f * s3 + 3f * s2) * k1.value + (s3 - s2) * dt * k1.inTangent;
		}
	}
}
