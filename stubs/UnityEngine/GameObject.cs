// Stand-in for the Unity engine's GameObject (UnityEngine): components, activity, lookup by name or path, messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Keeps components in a list whose first entry is always the Transform. Activity is inherited
	/// up the parent chain, lookups skip destroyed components, and creation, added components and
	/// activity changes are reported to Player.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool isAsset;
		internal bool keepOnLoad;
		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			isAsset = Player.buildingAsset;
			Attach(new Transform());
			Player.Register(this);
		}

		public GameObject(string name, params Type[] types) : this(name)
		{
			foreach (Type type in types)
				AddComponent(type);
		}

		public Transform transform
		{
			get { return (Transform)components[0]; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return active; }
		}

		public bool activeInHierarchy
		{
			get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (active == value)
				return;
			active = value;
			Player.ActivityChanged(this);
		}

		internal Component Attach(Component c)
		{
			c.owner = this;
			components.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component c = Attach((Component)Activator.CreateInstance(type, true));
			Player.Added(c);
			return c;
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault(c => (c as Object));
		}

		public Component GetComponent(Type type)
		{
			return components.FirstOrDefault(c => c && type.IsInstanceOfType(c));
		}

		public T[] GetComponents<T>()
		{
			return components.OfType<T>().Where(c => (c as Object)).ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentsInChildren<T>().FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return transform.Hierarchy().Where(t => includeInactive || t.gameObject.activeInHierarchy)
				.SelectMany(t => t.gameObject.GetComponents<T>()).ToArray();
		}

		public static GameObject Find(string name)
		{
			if (name.StartsWith("/"))
			{
				string[] parts = name.Substring(1).Split(new[] { '/' }, 2);
				return Player.SceneObjects().Where(g => g.transform.parent == null && g.name == parts[0] && g.activeInHierarchy)
					.Select(g => parts.Length == 1 ? g.transform : g.transform.Find(parts[1])).FirstOrDefault(t => t != null)?.gameObject;
			}
			int slash = name.LastIndexOf('/');
			string last = name.Substring(slash + 1);
			return Player.SceneObjects().FirstOrDefault(g => g.name == last && g.activeInHierarchy
				&& (slash < 0 || Transform.PathEndsWith(g.transform, name)));
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour && c)
					received |= Player.Call(c, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>
		/// The options argument is ignored and no error is logged when nothing receives the
		/// message, unlike in Unity with RequireReceiver.
		/// </summary>
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			for (Transform t = transform; t != null; t = t.parent)
				t.gameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
		}
	}
}
