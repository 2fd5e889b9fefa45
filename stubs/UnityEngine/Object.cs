// Stand-in for the Unity engine: the base Object (name, id, null-equality once destroyed, Destroy, Instantiate).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		int instanceId = ++nextId;
		string objectName = "";
		internal bool destroyed;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public int GetInstanceID()
		{
			return instanceId;
		}

		public override string ToString()
		{
			return destroyed ? "null" : name + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object))
			{
				return false;
			}
			return this == (Object)other;
		}

		public override int GetHashCode()
		{
			return instanceId;
		}

		static bool IsNull(Object o)
		{
			return (object)o == null || o.destroyed;
		}

		// A destroyed object compares equal to null, as in Unity.
		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x);
			bool yNull = IsNull(y);
			if (xNull || yNull)
			{
				return xNull && yNull;
			}
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		// Happens at the end of the frame once t seconds of game time have passed.
		public static void Destroy(Object obj, float t)
		{
			if (!IsNull(obj))
			{
				EngineHost.ScheduleDestroy(obj, t);
			}
		}

		// Keeps the object's root (and so the whole tree) when a level loads.
		public static void DontDestroyOnLoad(Object target)
		{
			Component c = target as Component;
			GameObject go = c != null ? c.gameObject : target as GameObject;
			if (go != null)
			{
				go.transform.root.gameObject.keepOnLoad = true;
			}
		}

		// Copies a GameObject (or a component's GameObject) with its children and components.
		// References into the copied tree point at the copies; the copy has no parent and is Awoken.
		public static Object Instantiate(Object original)
		{
			Component comp = original as Component;
			GameObject source = comp != null ? comp.gameObject : original as GameObject;
			if (source == null)
			{
				// A plain object copied here keeps the original's name, while Unity adds "(Clone)"
				// to the name of every object it instantiates; a null original also ends in a
				// NullReferenceException here, where Unity throws an ArgumentException saying the
				// object to instantiate is null.
				Object copy = (Object)original.MemberwiseClone();
				copy.instanceId = ++nextId;
				copy.OnCloned();
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<Component> made = new List<Component>();
			GameObject root = CopyTree(source, null, map, made);
			root.name = source.name + "(Clone)";
			foreach (Component c in made)
			{
				CopyFields(c, (Component)map[c], map);
			}
			foreach (Component c in made)
			{
				EngineHost.ComponentAdded((Component)map[c]);
			}
			return comp != null ? map[comp] : root;
		}

		internal virtual void OnCloned()
		{
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component> made)
		{
			GameObject g = new GameObject(source.name);
			g.tag = source.tag;
			g.activeSelfFlag = source.activeSelfFlag;
			map[source] = g;
			map[source.transform] = g.transform;
			if (parent != null)
			{
				g.transform.SetParent(parent, false);
			}
			g.transform.localPosition = source.transform.localPosition;
			g.transform.localRotation = source.transform.localRotation;
			g.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform)
				{
					continue;
				}
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = g;
				g.components.Add(n);
				map[c] = n;
				made.Add(c);
			}
			foreach (Transform child in source.transform.children.ToArray())
			{
				CopyTree(child.gameObject, g.transform, map, made);
			}
			return g;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(flags))
				{
					// Every instance field is copied, private and non-serialized ones too, while
					// Unity copies only serialized fields; objects that are not engine objects,
					// such as nested serializable classes or arrays of numbers, are shared with
					// the original here rather than deep-copied as Unity does.
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
			to.OnCloned();
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			Object copy;
			if (o != null)
			{
				return map.TryGetValue(o, out copy) ? copy : value;
			}
			if (value == null)
			{
				return null;
			}
			Type type = value.GetType();
			if (type.IsArray && typeof(Object).IsAssignableFrom(type.GetElementType()))
			{
				Array a = (Array)((Array)value).Clone();
				for (int i = 0; i < a.Length; i++)
				{
					a.SetValue(Remap(a.GetValue(i), map), i);
				}
				return a;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && typeof(Object).IsAssignableFrom(type.GetGenericArguments()[0]))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
				{
					list.Add(Remap(item, map));
				}
				return list;
			}
			return value;
		}
	}
}
