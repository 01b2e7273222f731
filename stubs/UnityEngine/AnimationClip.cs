// Stand-in for the Unity engine's AnimationClip (UnityEngine): a length, float curves on components' members and events.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AnimationClip : Object
	{
		internal class Curve
		{
			public string path;
			public Type type;
			public string property;
			public AnimationCurve curve;
		}

		internal readonly List<Curve> curves = new List<Curve>();
		internal readonly List<AnimationEvent> events = new List<AnimationEvent>();
		public float frameRate = 30;
		public bool legacy;
		public WrapMode wrapMode;

		/// Seconds; a curve set on the clip extends it to the curve's last key. The stand-in lets a view set it for a clip without curves.
		public float length { get; set; }

		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			curves.RemoveAll(c => c.path == relativePath && c.type == type && c.property == propertyName);
			curves.Add(new Curve { path = relativePath, type = type, property = propertyName, curve = curve });
			foreach (Keyframe key in curve.keys)
				length = Mathf.Max(length, key.time);
		}

		public void AddEvent(AnimationEvent evt)
		{
			events.Add(evt);
		}
	}
}
