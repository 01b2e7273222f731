// Stand-in for the Unity engine's Input (UnityEngine): touches and keys played from the input file, frame by frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Replays planned input. Drag, Pinch and Press store touches and keys under a frame number,
	/// and NextFrame makes that frame's entries current. mousePosition is the position of the first
	/// touch from the last frame that had any touches.
	/// </summary>
	public static class Input
	{
		static readonly Dictionary<int, List<Touch>> plannedTouches = new Dictionary<int, List<Touch>>();
		static readonly Dictionary<int, List<KeyCode>> plannedKeys = new Dictionary<int, List<KeyCode>>();
		static Touch[] current = new Touch[0];
		static List<KeyCode> keys = new List<KeyCode>();
		static Vector3 lastPosition;

		internal static void Clear()
		{
			plannedTouches.Clear();
			plannedKeys.Clear();
			current = new Touch[0];
			keys = new List<KeyCode>();
		}

		internal static void NextFrame()
		{
			List<Touch> touches;
			current = plannedTouches.TryGetValue(Time.frameCount, out touches) ? touches.ToArray() : new Touch[0];
			keys = plannedKeys.TryGetValue(Time.frameCount, out keys) ? keys : new List<KeyCode>();
			if (current.Length > 0)
				lastPosition = current[0].position;
		}

		static void Plan(int frame, int finger, Vector2 position, Vector2 previous, TouchPhase phase)
		{
			if (!plannedTouches.ContainsKey(frame))
				plannedTouches[frame] = new List<Touch>();
			plannedTouches[frame].Add(new Touch { fingerId = finger, position = position, deltaPosition = position - previous, deltaTime = Time.deltaTime, phase = phase });
		}

		/// One finger down at `from`, moved to `to` over `frames` frames, lifted the frame after (a tap when frames is 0).
		public static void Drag(Vector2 from, Vector2 to, int frames, int finger = 0)
		{
			int f = Time.frameCount;
			Plan(f, finger, from, from, TouchPhase.Began);
			Vector2 previous = from;
			for (int i = 1; i <= frames; i++)
			{
				Vector2 p = from + (to - from) * ((float)i / frames);
				Plan(f + i, finger, p, previous, TouchPhase.Moved);
				previous = p;
			}
			Plan(f + frames + 1, finger, to, to, TouchPhase.Ended);
		}

		/// Two fingers on a horizontal line through `center`, from `distanceFrom` apart to `distanceTo` over `frames` frames.
		public static void Pinch(Vector2 center, float distanceFrom, float distanceTo, int frames)
		{
			Vector2 a = new Vector2(distanceFrom / 2, 0), b = new Vector2(distanceTo / 2, 0);
			Drag(center - a, center - b, frames, 0);
			Drag(center + a, center + b, frames, 1);
		}

		public static void Press(KeyCode key)
		{
			if (!plannedKeys.ContainsKey(Time.frameCount))
				plannedKeys[Time.frameCount] = new List<KeyCode>();
			plannedKeys[Time.frameCount].Add(key);
		}

		public static int touchCount
		{
			get { return current.Length; }
		}

		public static Touch[] touches
		{
			get { return current.ToArray(); }
		}

		public static Touch GetTouch(int index)
		{
			return current[index];
		}

		public static Vector3 mousePosition
		{
			get { return lastPosition; }
		}

		public static bool GetMouseButton(int button)
		{
			return button == 0 && current.Any(t => t.fingerId == 0 && t.phase != TouchPhase.Ended);
		}

		/// <summary>
		/// This always gives 0, unlike in Unity, where axes follow the configured input.
		/// </summary>
		public static float GetAxis(string axisName)
		{
			return 0;
		}

		public static bool GetKey(KeyCode key)
		{
			return keys.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return keys.Contains(key);
		}

		public static bool GetKey(string name)
		{
			return keys.Any(k => k.ToString().ToLowerInvariant() == name.Replace(" ", "").ToLowerInvariant());
		}
	}
}
