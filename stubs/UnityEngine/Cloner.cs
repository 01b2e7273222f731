// Part of the engine stand-in (not a Unity class): Instantiate's deep copy of a GameObject hierarchy and its components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Copies a GameObject hierarchy in two passes. The first pass makes the objects, transforms
	/// and empty components and maps each original to its copy. The second pass copies field values
	/// and sends references into the copied hierarchy through that map. An object that is not a
	/// GameObject and has no owner is copied with Copy instead.
	/// </summary>
	static class Cloner
	{
		internal static Object Clone(Object original)
		{
			Component comp = original as Component;
			GameObject go = original as GameObject ?? comp?.gameObject;
			if (go == null)
				return original.Copy();
			var map = new Dictionary<Object, Object>();
			Player.Suspend();
			try
			{
				GameObject root = CopyObject(go, null, map);
				root.name = go.name + "(Clone)";
				foreach (var pair in map.ToList())
					if (pair.Key is Component source)
						CopyFields(source, (Component)pair.Value, map);
				return comp == null ? root : map[comp];
			}
			finally
			{
				Player.Resume();
			}
		}

		static GameObject CopyObject(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.active = source.active;
			copy.layer = source.layer;
			copy.tag = source.tag;
			Transform t = copy.transform;
			t.Attach(parent);
			t.localPosition = source.transform.localPosition;
			t.localRotation = source.transform.localRotation;
			t.localScale = source.transform.localScale;
			map[source] = copy;
			map[source.transform] = t;
			foreach (Component c in source.components.Skip(1))
			{
				Component added = copy.Attach((Component)Activator.CreateInstance(c.GetType(), true));
				map[c] = added;
				Player.Added(added);
			}
			foreach (Transform child in source.transform.children)
				CopyObject(child.gameObject, t, map);
			return copy;
		}

		static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map)
		{
			for (Type type = source.GetType(); type != typeof(Component); type = type.BaseType)
			{
				if (type == typeof(MonoBehaviour) || type == typeof(Transform))
					continue;
				bool engine = type.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (engine || (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly
						&& Serialized(f.FieldType))
						f.SetValue(copy, Remap(f.GetValue(source), map));
			}
		}

		/// The field types the engine copies: values, strings, objects, arrays and lists, and serializable classes.
		static bool Serialized(Type t)
		{
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsArray
				|| t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) || t.IsClass && t.IsDefined(typeof(SerializableAttribute), false)
					&& !typeof(Delegate).IsAssignableFrom(t);
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o)
				return map.TryGetValue(o, out Object mapped) ? mapped : o;
			if (value is Array array)
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++)
					copy.SetValue(Remap(array.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
					copy.Add(Remap(item, map));
				return copy;
			}
			return value;
		}
	}
}
