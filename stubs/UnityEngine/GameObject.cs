// Stand-in for the Unity engine: GameObject, Component, Behaviour, MonoBehaviour and messages sent by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		internal bool keepOnLoad;
		readonly Transform trans;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			tag = "Untagged";
			trans = new Transform();
			trans.go = this;
			components.Add(trans);
			EngineHost.objects.Add(this);
		}

		public Transform transform
		{
			get { return trans; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public string tag { get; set; }

		public bool activeSelf
		{
			get { return activeSelfFlag; }
		}

		public bool activeInHierarchy
		{
			get { return activeSelfFlag && (trans.parent == null || trans.parent.gameObject.activeInHierarchy); }
		}

		// The old accessor: reads whether the object is active in the scene, sets its own flag.
		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			// Only the flag changes here: no OnEnable or OnDisable is sent, while Unity sends them
			// to the behaviours whose state flips.
			activeSelfFlag = value;
			if (value)
			{
				EngineHost.AwakeDeferred(this);
			}
		}

		public void SetActiveRecursively(bool state)
		{
			foreach (GameObject g in EngineHost.Subtree(this))
			{
				g.activeSelfFlag = state;
			}
			if (state)
			{
				EngineHost.AwakeDeferred(this);
			}
		}

		public T AddComponent<T>() where T : Component
		{
			T c = (T)Activator.CreateInstance(typeof(T), true);
			c.go = this;
			components.Add(c);
			EngineHost.ComponentAdded(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
			{
				if (c is T)
				{
					return (T)(object)c;
				}
			}
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in components)
			{
				if (c is T)
				{
					list.Add((T)(object)c);
				}
			}
			return list.ToArray();
		}

		// This object, then its active children depth first.
		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			List<T> list = new List<T>();
			CollectInChildren(this, list);
			return list.ToArray();
		}

		static void CollectInChildren<T>(GameObject g, List<T> list)
		{
			list.AddRange(g.GetComponents<T>());
			foreach (Transform child in g.trans.children)
			{
				if (child.gameObject.activeSelfFlag)
				{
					CollectInChildren(child.gameObject, list);
				}
			}
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject g in EngineHost.objects)
			{
				// Only exact names match here, while Unity reads a name containing '/' as a path
				// through the hierarchy.
				if (g.name == name && g.activeInHierarchy)
				{
					return g;
				}
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			// An unknown tag just yields null here, while Unity throws for a tag that is not
			// defined.
			foreach (GameObject g in EngineHost.objects)
			{
				if (g.tag == tag && g.activeInHierarchy)
				{
					return g;
				}
			}
			return null;
		}

		public void SendMessage(string methodName)
		{
			Messages.Send(this, 0, methodName, Messages.NoValue, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			Messages.Send(this, 0, methodName, new object[] { value }, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			Messages.Send(this, 0, methodName, Messages.NoValue, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Messages.Send(this, 0, methodName, new object[] { value }, options);
		}

		public void BroadcastMessage(string methodName)
		{
			Messages.Send(this, 1, methodName, Messages.NoValue, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, object value)
		{
			Messages.Send(this, 1, methodName, new object[] { value }, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			Messages.Send(this, 1, methodName, Messages.NoValue, options);
		}

		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			Messages.Send(this, 1, methodName, new object[] { value }, options);
		}

		public void SendMessageUpwards(string methodName)
		{
			Messages.Send(this, 2, methodName, Messages.NoValue, SendMessageOptions.RequireReceiver);
		}

		public void SendMessageUpwards(string methodName, object value)
		{
			Messages.Send(this, 2, methodName, new object[] { value }, SendMessageOptions.RequireReceiver);
		}

		public void SendMessageUpwards(string methodName, SendMessageOptions options)
		{
			Messages.Send(this, 2, methodName, Messages.NoValue, options);
		}

		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			Messages.Send(this, 2, methodName, new object[] { value }, options);
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		// Engine bookkeeping; kept here so Instantiate's field copy (which stops at Component) skips it.
		internal bool awoken;
		internal bool started;

		public GameObject gameObject
		{
			get { return go; }
		}

		public Transform transform
		{
			get { return go.transform; }
		}

		public override string name
		{
			get { return go.name; }
			set { go.name = value; }
		}

		public string tag
		{
			get { return go.tag; }
			set { go.tag = value; }
		}

		public Rigidbody rigidbody
		{
			get { return go.GetComponent<Rigidbody>(); }
		}

		public Camera camera
		{
			get { return go.GetComponent<Camera>(); }
		}

		public Animation animation
		{
			get { return go.GetComponent<Animation>(); }
		}

		public T GetComponent<T>()
		{
			return go.GetComponent<T>();
		}

		public T[] GetComponents<T>()
		{
			return go.GetComponents<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return go.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return go.GetComponentsInChildren<T>();
		}

		public void SendMessage(string methodName)
		{
			go.SendMessage(methodName);
		}

		public void SendMessage(string methodName, object value)
		{
			go.SendMessage(methodName, value);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			go.SendMessage(methodName, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			go.SendMessage(methodName, value, options);
		}

		public void BroadcastMessage(string methodName)
		{
			go.BroadcastMessage(methodName);
		}

		public void BroadcastMessage(string methodName, object value)
		{
			go.BroadcastMessage(methodName, value);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			go.BroadcastMessage(methodName, options);
		}

		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			go.BroadcastMessage(methodName, value, options);
		}

		public void SendMessageUpwards(string methodName)
		{
			go.SendMessageUpwards(methodName);
		}

		public void SendMessageUpwards(string methodName, object value)
		{
			go.SendMessageUpwards(methodName, value);
		}

		public void SendMessageUpwards(string methodName, SendMessageOptions options)
		{
			go.SendMessageUpwards(methodName, options);
		}

		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			go.SendMessageUpwards(methodName, value, options);
		}
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// Setting this sends no OnEnable or OnDisable in this stub, unlike Unity.
		/// </summary>
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		public bool useGUILayout { get; set; } = true;

		// Runs the routine now up to its first yield; it goes on in the coroutine phase of later frames.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return EngineHost.StartCoroutine(this, routine);
		}
	}

	// Finds and calls message methods by name on MonoBehaviours (any access level, in the class or a base).
	internal static class Messages
	{
		internal static readonly object[] NoValue = new object[0];
		static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

		// mode 0: the object; 1: the object and its active descendants; 2: the object and its ancestors.
		internal static void Send(GameObject target, int mode, string name, object[] args, SendMessageOptions options)
		{
			List<GameObject> targets = new List<GameObject>();
			if (mode == 1)
			{
				targets = EngineHost.Subtree(target);
			}
			else if (mode == 2)
			{
				for (Transform t = target.transform; t != null; t = t.parent)
				{
					targets.Add(t.gameObject);
				}
			}
			else
			{
				targets.Add(target);
			}
			bool received = false;
			foreach (GameObject g in targets)
			{
				if (g.destroyed || !g.activeInHierarchy)
				{
					continue;
				}
				foreach (Component c in g.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && !mb.destroyed && Call(mb, name, args))
					{
						received = true;
					}
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + name + " has no receiver!");
			}
		}

		// Calls the method if the behaviour has one; false when it has none.
		internal static bool Call(MonoBehaviour mb, string name, params object[] args)
		{
			MethodInfo m = Find(mb.GetType(), name, args.Length);
			if (m == null)
			{
				return false;
			}
			ParameterInfo[] ps = m.GetParameters();
			object[] callArgs = null;
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				object v = args.Length > 0 ? args[0] : null;
				if (v == null)
				{
					v = pt.IsValueType ? Activator.CreateInstance(pt) : null;
				}
				else if (!pt.IsInstanceOfType(v))
				{
					Debug.LogError("SendMessage " + name + ": " + mb.GetType().Name + "." + name + " takes " + pt.Name + ", not " + v.GetType().Name);
					return true;
				}
				callArgs = new object[] { v };
			}
			else if (ps.Length > 1)
			{
				callArgs = args;
			}
			try
			{
				IEnumerator routine = m.Invoke(mb, callArgs) as IEnumerator;
				if (routine != null)
				{
					mb.StartCoroutine(routine);
				}
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException ?? e, mb.GetType().Name + "." + name);
			}
			return true;
		}

		// Like Unity, a script error is logged and the frame goes on.
		internal static void Report(Exception e, string where)
		{
			string at = "";
			if (e.StackTrace != null)
			{
				at = " (" + e.StackTrace.Split('\n')[0].Trim() + ")";
			}
			Debug.LogError(e.GetType().Name + " in " + where + ": " + e.Message + at);
		}

		// The most derived class declaring the name wins; there, a method taking argc parameters
		// is preferred, else one taking none or one.
		static MethodInfo Find(Type type, string name, int argc)
		{
			MethodInfo found;
			(Type, string, int) key = (type, name, argc);
			if (cache.TryGetValue(key, out found))
			{
				return found;
			}
			const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
			{
				MethodInfo other = null;
				foreach (MethodInfo m in t.GetMethods(flags))
				{
					if (m.Name != name || m.ContainsGenericParameters)
					{
						continue;
					}
					int n = m.GetParameters().Length;
					if (n == argc)
					{
						found = m;
						break;
					}
					if (other == null && n <= 1 && argc <= 1)
					{
						other = m;
					}
				}
				if (found == null)
				{
					found = other;
				}
			}
			cache[key] = found;
			return found;
		}
	}
}
