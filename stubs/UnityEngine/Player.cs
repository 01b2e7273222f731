// The engine stand-in's own player loop (not a Unity class): scene and view registries, object lifecycle,
// coroutines, the frame loop and the input file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Player
	{
		class Routine
		{
			public MonoBehaviour owner;
			public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
			public object wait;
			public int frame;
		}

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Component> pending = new List<Component>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly List<KeyValuePair<string, bool>> sceneLoads = new List<KeyValuePair<string, bool>>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, Func<Object>> views = new Dictionary<string, Func<Object>>();
		static readonly Dictionary<string, Object> builtViews = new Dictionary<string, Object>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static readonly List<string[]> script = new List<string[]>();
		static int suspended;
		internal static bool buildingAsset;
		internal static bool quit;

		public static void RegisterScene(string name, Action builder)
		{
			scenes[name] = builder;
		}

		public static void RegisterView(string path, Func<Object> builder)
		{
			views[path] = builder;
		}

		internal static Object LoadView(string path)
		{
			Object view;
			if (!builtViews.TryGetValue(path, out view) && views.ContainsKey(path))
			{
				bool outer = buildingAsset;
				buildingAsset = true;
				try
				{
					builtViews[path] = view = views[path]();
				}
				finally
				{
					buildingAsset = outer;
				}
			}
			return view;
		}

		/// Empties the scene, registries and clock, as a fresh start of the player.
		public static void Reset()
		{
			foreach (GameObject go in SceneObjects().Where(g => g.transform.parent == null))
				DestroyNow(go);
			objects.Clear();
			pending.Clear();
			routines.Clear();
			destroyQueue.Clear();
			sceneLoads.Clear();
			scenes.Clear();
			views.Clear();
			builtViews.Clear();
			script.Clear();
			suspended = 0;
			quit = false;
			Time.frameCount = 0;
			Time.time = 0;
			Input.Clear();
		}

		internal static void Register(GameObject go)
		{
			if (!go.isAsset)
				objects.Add(go);
		}

		internal static List<GameObject> SceneObjects()
		{
			return objects.Where(g => !g.destroyed).ToList();
		}

		internal static void Suspend()
		{
			suspended++;
		}

		internal static void Resume()
		{
			if (--suspended > 0)
				return;
			Component[] woken = pending.ToArray();
			pending.Clear();
			foreach (Component c in woken)
				Refresh(c);
		}

		internal static void Added(Component c)
		{
			if (c.owner.isAsset)
				return;
			if (suspended > 0)
				pending.Add(c);
			else
				Refresh(c);
		}

		internal static void ActivityChanged(GameObject go)
		{
			foreach (Transform t in go.transform.Hierarchy())
				foreach (Component c in t.gameObject.components.ToArray())
					Added(c);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			Added(b);
		}

		static void Refresh(Component c)
		{
			MonoBehaviour m = c as MonoBehaviour;
			if (!m || !m.owner.activeInHierarchy)
			{
				if (m != null && m.live && !m.owner.activeInHierarchy)
				{
					m.live = false;
					Call(m, "OnDisable");
				}
				return;
			}
			if (!m.awoken)
			{
				m.awoken = true;
				Call(m, "Awake");
			}
			bool live = m && m.enabled && m.owner.activeInHierarchy;
			if (live != m.live)
			{
				m.live = live;
				Call(m, live ? "OnEnable" : "OnDisable");
			}
		}

		internal static void QueueDestroy(Object obj, float t)
		{
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			Component comp = obj as Component;
			if (obj is GameObject go)
			{
				go.transform.parent?.children.Remove(go.transform);
				foreach (Transform t in go.transform.Hierarchy().Reverse())
				{
					foreach (Component c in t.gameObject.components.ToArray())
						Destroyed(c);
					t.gameObject.destroyed = true;
					objects.Remove(t.gameObject);
				}
			}
			else if (comp != null && !(comp is Transform))
			{
				Destroyed(comp);
				comp.owner.components.Remove(comp);
			}
			else
				obj.destroyed = true;
		}

		static void Destroyed(Component c)
		{
			if (c is MonoBehaviour m)
			{
				if (m.live)
				{
					m.live = false;
					Call(m, "OnDisable");
				}
				if (m.awoken)
					Call(m, "OnDestroy");
				routines.RemoveAll(r => r.owner == m);
			}
			c.destroyed = true;
		}

		static MethodInfo Find(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo found;
			if (!methods.TryGetValue(key, out found))
			{
				for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
					found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(mi => mi.Name == name && mi.GetParameters().Length <= 1).OrderByDescending(mi => mi.GetParameters().Length).FirstOrDefault();
				methods[key] = found;
			}
			return found;
		}

		/// Calls a message method by name, as the engine does; a method that throws is logged and the frame goes on.
		internal static bool Call(Component c, string name, object arg = null)
		{
			MethodInfo mi = Find(c.GetType(), name);
			if (mi == null)
				return false;
			try
			{
				object result = mi.Invoke(c, mi.GetParameters().Length == 0 ? null : new[] { arg });
				// Any message method that returns an IEnumerator is run as a coroutine here,
				// Update and LateUpdate included; Unity runs Start that way but does not run
				// Update as a coroutine.
				if (result is IEnumerator routine)
					StartCoroutine((MonoBehaviour)c, routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			return true;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Routine r = new Routine { owner = owner };
			r.stack.Push(routine);
			routines.Add(r);
			Step(r);
			return new Coroutine();
		}

		static void Step(Routine r)
		{
			while (r.stack.Count > 0)
			{
				IEnumerator top = r.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					break;
				}
				if (!more)
					r.stack.Pop();
				else if (top.Current is IEnumerator nested)
					r.stack.Push(nested);
				else
				{
					// Any other yielded value only waits for the next frame's routine pass,
					// including a Coroutine handle or an AsyncOperation. Unity holds the routine
					// until the awaited coroutine or operation finishes, but the empty Coroutine
					// that StartCoroutine returns here has no link to its routine.
					r.wait = top.Current;
					r.frame = Time.frameCount;
					return;
				}
			}
			routines.Remove(r);
		}

		static void RunRoutines(bool endOfFrame)
		{
			foreach (Routine r in routines.ToArray())
			{
				if (!r.owner || !r.owner.owner.activeInHierarchy)
					routines.Remove(r);
				else if (endOfFrame ? r.wait is WaitForEndOfFrame : !(r.wait is WaitForEndOfFrame) && r.frame < Time.frameCount)
					Step(r);
			}
		}

		internal static void LoadScene(string name, bool additive)
		{
			sceneLoads.Add(new KeyValuePair<string, bool>(name, additive));
		}

		static void LoadScenes()
		{
			foreach (var load in sceneLoads.ToArray())
			{
				sceneLoads.Remove(load);
				if (!load.Value)
					foreach (GameObject go in SceneObjects().Where(g => g.transform.parent == null && !g.keepOnLoad))
						DestroyNow(go);
				Debug.Log("Loading scene \"" + load.Key + "\"");
				Action builder;
				if (!scenes.TryGetValue(load.Key, out builder))
				{
					Debug.LogError("Scene '" + load.Key + "' couldn't be loaded because it has not been registered");
					continue;
				}
				Suspend();
				try
				{
					builder();
				}
				finally
				{
					Resume();
				}
			}
		}

		static IEnumerable<MonoBehaviour> Live()
		{
			return SceneObjects().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList().Where(m => m && m.live);
		}

		/// Runs one frame: scene loads, input, Start, Update, coroutines, animations, LateUpdate, end of frame and destroys.
		public static void Frame()
		{
			Time.frameCount++;
			Time.time += Time.deltaTime;
			LoadScenes();
			foreach (string[] line in script.Where(l => l[0] == Time.frameCount.ToString()).ToList())
				Command(line);
			Input.NextFrame();
			foreach (MonoBehaviour m in Live())
				if (!m.started)
				{
					m.started = true;
					Call(m, "Start");
				}
			foreach (MonoBehaviour m in Live())
				if (m.started)
					Call(m, "Update");
			RunRoutines(false);
			foreach (Animation a in Object.FindObjectsOfType(typeof(Animation)))
				a.Advance(Time.deltaTime);
			foreach (MonoBehaviour m in Live())
				if (m.started)
					Call(m, "LateUpdate");
			// Routines waiting on WaitForEndOfFrame resume right after LateUpdate, since nothing
			// is drawn; Unity resumes them after the frame's cameras and GUI have rendered.
			RunRoutines(true);
			foreach (var d in destroyQueue.Where(d => d.Value <= Time.time).ToList())
			{
				destroyQueue.Remove(d);
				if (d.Key)
					DestroyNow(d.Key);
			}
		}

		static void Command(string[] line)
		{
			float[] a = line.Skip(2).Select(s => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : 0).ToArray();
			switch (line[1])
			{
				case "tap":
					Input.Drag(new Vector2(a[0], a[1]), new Vector2(a[0], a[1]), 0);
					break;
				case "drag":
					Input.Drag(new Vector2(a[0], a[1]), new Vector2(a[2], a[3]), (int)a[4]);
					break;
				case "pinch":
					Input.Pinch(new Vector2(a[0], a[1]), a[2], a[3], (int)a[4]);
					break;
				case "key":
					Input.Press((KeyCode)Enum.Parse(typeof(KeyCode), line[2]));
					break;
				case "back":
					Input.Press(KeyCode.Escape);
					break;
				case "type":
					TouchScreenKeyboard.Type(string.Join(" ", line.Skip(2)));
					break;
				case "link":
					foreach (MonoBehaviour m in Live())
						Call(m, "TapLink", string.Join(" ", line.Skip(2)));
					break;
				case "dump":
					Dump();
					break;
				case "prefs":
					Console.WriteLine("[prefs]");
					foreach (var p in PlayerPrefs.All())
						Console.WriteLine("  " + p.Key + " = " + p.Value);
					break;
				case "quit":
					Application.Quit();
					break;
			}
		}

		/// Prints every active GameObject's path, world position and the text it shows.
		public static void Dump()
		{
			Console.WriteLine("[dump frame " + Time.frameCount + "]");
			foreach (GameObject g in SceneObjects().Where(g => g.transform.parent == null).SelectMany(g => g.transform.Hierarchy())
				.Select(t => t.gameObject).Where(g => g.activeInHierarchy))
			{
				string text = g.components.Select(Text).FirstOrDefault(s => !string.IsNullOrEmpty(s));
				Console.WriteLine("  " + g.transform.Path() + " " + g.transform.position.ToString("F3") + (text == null ? "" : " \"" + text + "\""));
			}
		}

		static string Text(Component c)
		{
			if (!c || c is Behaviour b && !b.enabled)
				return null;
			Type type = c.GetType();
			object text = type.GetProperty("text")?.GetValue(c) ?? type.GetProperty("Text")?.GetValue(c)
				?? type.GetField("text")?.GetValue(c) ?? type.GetField("Text")?.GetValue(c);
			return text as string;
		}

		/// Runs the player: `--frames N` (default 300) and `--input FILE` with lines `<frame> <command> [args]`.
		public static int Run(string[] args)
		{
			int frames = 300;
			for (int i = 0; i + 1 < args.Length; i++)
				if (args[i] == "--frames")
					frames = int.Parse(args[i + 1]);
				else if (args[i] == "--input")
					script.AddRange(File.ReadAllLines(args[i + 1]).Select(l => l.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)).Where(l => l.Length > 1));
			while (!quit && Time.frameCount < frames)
				Frame();
			foreach (MonoBehaviour m in Live())
				Call(m, "OnApplicationQuit");
			PlayerPrefs.Save();
			return 0;
		}
	}
}
