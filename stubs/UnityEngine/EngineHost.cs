// Stand-in for the Unity engine: the host's side (scenes, levels, the frame loop, keys and axes, printed lines, reset).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class EngineHost
	{
		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator routine;
			public Coroutine handle;
			public object waiting;
			public long frame;
		}

		class Pending
		{
			public Object target;
			public double due;
		}

		// Raised at the end of Reset, for the other stand-ins' static clean-up.
		public static event Action Resetting;

		// Every line the engine printed since the last Reset.
		public static readonly List<string> Lines = new List<string>();

		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> toAwake = new List<MonoBehaviour>();
		static readonly List<Pending> destroys = new List<Pending>();
		static readonly List<Routine> coroutines = new List<Routine>();
		static readonly Dictionary<string, Action> levels = new Dictionary<string, Action>();
		static readonly List<string> levelOrder = new List<string>();
		static readonly List<KeyValuePair<string, AsyncOperation>> loads = new List<KeyValuePair<string, AsyncOperation>>();
		static int building;
		static long frameCount;
		static double gameTime;
		static double fixedTime;
		static RenderTexture screenSource;
		static RenderTexture screenDest;

		public static void Print(string line)
		{
			Console.Out.WriteLine(line);
			Lines.Add(line);
		}

		// Drops every object without messages and puts the engine back as it starts.
		public static void Reset()
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components)
				{
					c.destroyed = true;
				}
			}
			objects.Clear();
			toAwake.Clear();
			destroys.Clear();
			coroutines.Clear();
			levels.Clear();
			levelOrder.Clear();
			loads.Clear();
			building = 0;
			gameTime = 0;
			fixedTime = 0;
			frameCount = 0;
			screenSource = null;
			screenDest = null;
			Time.Reset();
			Input.Reset();
			PhysicsStep.Clear();
			Screen.width = 800;
			Screen.height = 600;
			Application.loadedLevelName = "";
			RenderTexture.active = null;
			Gizmos.color = Color.white;
			Random.seed = 0;
			Lines.Clear();
			PlayerPrefs.Load();
			if (Resetting != null)
			{
				Resetting();
			}
		}

		// Objects made inside build are Awoken together once it returns, in creation order.
		public static void LoadBootScene(Action build)
		{
			Build(build);
			Application.loadedLevelName = "boot";
			AwakeBuilt();
		}

		// The builder Application.LoadLevelAsync(name) runs.
		public static void RegisterLevel(string name, Action build)
		{
			levels[name] = build;
			if (!levelOrder.Contains(name))
			{
				levelOrder.Add(name);
			}
		}

		public static void PressKey(string key)
		{
			Input.Press(key);
		}

		public static void SetAxis(string name, float value)
		{
			Input.SetAxis(name, value);
		}

		public static void Run(int frames)
		{
			for (int i = 0; i < frames; i++)
			{
				Frame();
			}
		}

		// One frame: 0.02 s of real time, 0.02 * timeScale of game time.
		public static void Frame()
		{
			frameCount++;
			Input.BeginFrame();
			float dt = 0.02f * Time.timeScale;
			gameTime += dt;
			Time.time = (float)gameTime;
			Time.unscaledDeltaTime = 0.02f;
			LoadLevels();
			RunStarts();
			Time.deltaTime = Time.fixedDeltaTime;
			fixedTime += dt;
			while (fixedTime >= Time.fixedDeltaTime - 1e-6)
			{
				fixedTime -= Time.fixedDeltaTime;
				CallAll("FixedUpdate");
				PhysicsStep.Step(Time.fixedDeltaTime);
			}
			Time.deltaTime = dt;
			RunStarts();
			CallAll("Update");
			RunCoroutines();
			CallAll("LateUpdate");
			RenderImages();
			foreach (GameObject go in objects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy)
				{
					continue;
				}
				foreach (Component c in go.components.ToArray())
				{
					Animation anim = c as Animation;
					if (anim != null && anim.enabled)
					{
						anim.Tick(dt);
					}
					AudioSource audio = c as AudioSource;
					if (audio != null)
					{
						audio.Tick(0.02f);
					}
				}
			}
			// Pending destroys run after OnRenderImage here, so an object destroyed this frame is
			// still rendered; Unity destroys before rendering.
			RunDestroys();
			Input.EndFrame();
		}

		static void Build(Action build)
		{
			building++;
			try
			{
				build();
			}
			finally
			{
				building--;
			}
		}

		internal static List<GameObject> Subtree(GameObject root)
		{
			List<GameObject> list = new List<GameObject>();
			AddSubtree(root.transform, list);
			return list;
		}

		static void AddSubtree(Transform t, List<GameObject> list)
		{
			list.Add(t.gameObject);
			foreach (Transform child in t.children)
			{
				AddSubtree(child, list);
			}
		}

		// Awake happens once the object is active; during a build it waits for the build's end.
		internal static void ComponentAdded(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null)
			{
				return;
			}
			if (building > 0)
			{
				toAwake.Add(mb);
			}
			else if (mb.gameObject.activeInHierarchy)
			{
				Awake(mb);
			}
		}

		static void AwakeBuilt()
		{
			MonoBehaviour[] list = toAwake.ToArray();
			toAwake.Clear();
			foreach (MonoBehaviour mb in list)
			{
				if (mb.gameObject.activeInHierarchy)
				{
					Awake(mb);
				}
			}
		}

		// An object switched on Awakes the behaviours that were waiting for it.
		internal static void AwakeDeferred(GameObject go)
		{
			if (building > 0 || !go.activeInHierarchy)
			{
				return;
			}
			foreach (GameObject g in Subtree(go))
			{
				foreach (Component c in g.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && g.activeInHierarchy)
					{
						Awake(mb);
					}
				}
			}
		}

		static void Awake(MonoBehaviour mb)
		{
			if (!mb.awoken && !mb.destroyed)
			{
				mb.awoken = true;
				Messages.Call(mb, "Awake");
			}
		}

		// Start runs once, before the first Update, for an enabled behaviour on an active object.
		static void RunStarts()
		{
			CallAll("Start");
		}

		static void CallAll(string message)
		{
			bool start = message == "Start";
			foreach (GameObject go in objects.ToArray())
			{
				foreach (Component c in go.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb.awoken && mb.started != start && mb.enabled && !mb.destroyed && go.activeInHierarchy)
					{
						mb.started = true;
						Messages.Call(mb, message);
					}
				}
			}
		}

		// OnRenderImage on the enabled behaviours of objects with an enabled Camera.
		static void RenderImages()
		{
			if (screenSource == null || screenSource.width != Screen.width || screenSource.height != Screen.height)
			{
				screenSource = new RenderTexture(Screen.width, Screen.height);
				screenDest = new RenderTexture(Screen.width, Screen.height);
			}
			foreach (GameObject go in objects.ToArray())
			{
				Camera cam = go.GetComponent<Camera>();
				if (cam == null || !cam.enabled || !go.activeInHierarchy)
				{
					continue;
				}
				foreach (Component c in go.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb.started && mb.enabled && !mb.destroyed)
					{
						// Every behaviour here gets the same blank, screen-sized pair of textures,
						// while Unity hands each image effect in a chain the output of the one
						// before.
						Messages.Call(mb, "OnRenderImage", screenSource, screenDest);
					}
				}
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Routine run = new Routine();
			run.owner = owner;
			run.routine = routine;
			run.handle = new Coroutine();
			if (Step(run))
			{
				coroutines.Add(run);
			}
			return run.handle;
		}

		static bool Step(Routine run)
		{
			bool more;
			try
			{
				more = run.routine.MoveNext();
			}
			catch (Exception e)
			{
				Messages.Report(e, run.owner.GetType().Name + " coroutine");
				more = false;
			}
			if (!more)
			{
				run.handle.done = true;
				return false;
			}
			run.waiting = run.routine.Current;
			run.frame = frameCount;
			return true;
		}

		// Any yield resumes next frame; a yielded Coroutine or AsyncOperation is waited for.
		// A coroutine stops with its behaviour's destruction or its object's deactivation.
		static void RunCoroutines()
		{
			foreach (Routine run in coroutines.ToArray())
			{
				if (run.owner == null || !run.owner.gameObject.activeInHierarchy)
				{
					coroutines.Remove(run);
					continue;
				}
				Coroutine inner = run.waiting as Coroutine;
				AsyncOperation op = run.waiting as AsyncOperation;
				// A yielded WaitForSeconds also falls under the one-frame rule here, while Unity
				// holds the routine for the given seconds.
				if (run.frame == frameCount || (inner != null && !inner.done) || (op != null && !op.isDone))
				{
					continue;
				}
				if (!Step(run))
				{
					coroutines.Remove(run);
				}
			}
		}

		internal static AsyncOperation QueueLevel(string name)
		{
			AsyncOperation op = new AsyncOperation();
			if (!levels.ContainsKey(name))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it is not registered");
				return op;
			}
			loads.Add(new KeyValuePair<string, AsyncOperation>(name, op));
			return op;
		}

		// Destroys what DontDestroyOnLoad did not keep, builds the level, Awakes it and sends
		// OnLevelWasLoaded(index) (the boot scene is 0, registered levels count from 1).
		static void LoadLevels()
		{
			while (loads.Count > 0)
			{
				KeyValuePair<string, AsyncOperation> load = loads[0];
				loads.RemoveAt(0);
				List<GameObject> doomed = new List<GameObject>();
				foreach (GameObject go in objects)
				{
					if (go.transform.parent == null && !go.keepOnLoad)
					{
						AddSubtree(go.transform, doomed);
					}
				}
				DestroyAll(doomed);
				Build(levels[load.Key]);
				Application.loadedLevelName = load.Key;
				AwakeBuilt();
				int index = levelOrder.IndexOf(load.Key) + 1;
				foreach (GameObject go in objects.ToArray())
				{
					foreach (Component c in go.components.ToArray())
					{
						MonoBehaviour mb = c as MonoBehaviour;
						if (mb != null && !mb.destroyed && go.activeInHierarchy)
						{
							Messages.Call(mb, "OnLevelWasLoaded", index);
						}
					}
				}
				load.Value.isDone = true;
				load.Value.progress = 1f;
			}
		}

		internal static void ScheduleDestroy(Object obj, float t)
		{
			Pending p = new Pending();
			p.target = obj;
			p.due = gameTime + t;
			destroys.Add(p);
		}

		static void RunDestroys()
		{
			foreach (Pending p in destroys.ToArray())
			{
				if (p.due <= gameTime + 1e-6)
				{
					destroys.Remove(p);
					DestroyNow(p.target);
				}
			}
		}

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
			{
				return;
			}
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			// Destroying a Transform here destroys its whole object and subtree; Unity refuses,
			// logs an error and keeps the object.
			if (comp is Transform)
			{
				go = comp.gameObject;
			}
			if (go != null)
			{
				DestroyAll(Subtree(go));
			}
			else if (comp != null)
			{
				SendOnDestroy(comp);
				comp.destroyed = true;
				comp.gameObject.components.Remove(comp);
			}
			else
			{
				obj.destroyed = true;
			}
		}

		// OnDestroy first for all, while they can still see each other, then they are gone.
		static void DestroyAll(List<GameObject> list)
		{
			foreach (GameObject g in list)
			{
				foreach (Component c in g.components.ToArray())
				{
					SendOnDestroy(c);
				}
			}
			foreach (GameObject g in list)
			{
				g.destroyed = true;
				foreach (Component c in g.components)
				{
					c.destroyed = true;
				}
			}
			foreach (GameObject g in list)
			{
				if (g.transform.parent != null && !g.transform.parent.destroyed)
				{
					g.transform.Detach();
				}
			}
			objects.RemoveAll(g => g.destroyed);
		}

		static void SendOnDestroy(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && mb.awoken && !mb.destroyed)
			{
				Messages.Call(mb, "OnDestroy");
			}
		}
	}
}
