// Stand-in for the Unity engine's legacy Animation (UnityEngine): named clip states that play for their length as frames pass,
// set their curves' members and send their events.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed class Animation : Behaviour
	{
		public AnimationClip clip;
		public WrapMode wrapMode;
		List<AnimationState> stateList = new List<AnimationState>();
		int stateOwner;

		/// A copy made by Instantiate gets its own states, each where the original's was.
		List<AnimationState> states
		{
			get
			{
				if (stateOwner != GetInstanceID())
				{
					stateList = stateList.Select(s => s.Copy()).ToList();
					stateOwner = GetInstanceID();
				}
				return stateList;
			}
		}

		public AnimationState this[string name]
		{
			get { return states.FirstOrDefault(s => s.name == name); }
		}

		public bool isPlaying
		{
			get { return states.Any(s => s.playing); }
		}

		public bool IsPlaying(string name)
		{
			AnimationState state = this[name];
			return state != null && state.playing;
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState(clip, newName));
		}

		public AnimationClip GetClip(string name)
		{
			return this[name]?.clip;
		}

		public bool Play()
		{
			if (clip == null)
				return false;
			if (this[clip.name] == null)
				AddClip(clip, clip.name);
			return Play(clip.name);
		}

		/// Plays the state from where its time is (the start, unless set) and stops the others on its layer.
		public bool Play(string name)
		{
			AnimationState state = this[name];
			if (state == null)
				return false;
			foreach (AnimationState other in states.Where(s => s != state && s.layer == state.layer && s.playing))
				Rewind(other);
			state.playing = true;
			return true;
		}

		static void Rewind(AnimationState state)
		{
			state.playing = false;
			state.time = 0;
		}

		public void Stop()
		{
			foreach (AnimationState state in states)
				Rewind(state);
		}

		public void Stop(string name)
		{
			AnimationState state = this[name];
			if (state != null)
				Rewind(state);
		}

		public void Sample()
		{
			foreach (AnimationState state in states.Where(s => s.playing))
				Apply(state);
		}

		WrapMode ModeOf(AnimationState state)
		{
			return state.wrapMode != WrapMode.Default ? state.wrapMode : state.clip.wrapMode != WrapMode.Default ? state.clip.wrapMode : wrapMode;
		}

		/// Moves the playing states on by dt at their speed: sets their curves, sends the events passed, and
		/// stops and rewinds a state that ran past its end unless it clamps forever.
		internal void Advance(float dt)
		{
			foreach (AnimationState state in states.Where(s => s.playing).ToList())
			{
				float previous = state.time;
				state.time += dt * state.speed;
				Apply(state);
				float from = Mathf.Min(previous, state.time), to = Mathf.Max(previous, state.time);
				foreach (AnimationEvent e in state.clip.events.Where(e => e.time > from && e.time <= to).ToList())
					if (this && state.playing)
						SendMessage(e.functionName, e.stringParameter);
				bool ended = state.speed >= 0 ? state.time >= state.length : state.time <= 0;
				if (ended && ModeOf(state) != WrapMode.ClampForever)
					Rewind(state);
			}
		}

		void Apply(AnimationState state)
		{
			float t = Mathf.Clamp(state.time, 0, state.length);
			foreach (AnimationClip.Curve c in state.clip.curves)
			{
				Transform target = c.path == "" ? transform : transform.Find(c.path);
				Component component = target != null ? target.GetComponent(c.type) : null;
				if (component == null)
					continue;
				object value = c.curve.Evaluate(t);
				const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
				FieldInfo field = c.type.GetField(c.property, flags);
				if (field != null)
					field.SetValue(component, value);
				else
					c.type.GetProperty(c.property, flags)?.SetValue(component, value);
			}
		}
	}
}
