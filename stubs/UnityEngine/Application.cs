// Stand-in for the Unity engine: Application (levels, the page's side), Time, Screen, Debug, PlayerPrefs, yield instructions, attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		OSXWebPlayer = 3,
		OSXDashboardPlayer = 4,
		WindowsWebPlayer = 5,
		WindowsEditor = 7
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";

		public static RuntimePlatform platform
		{
			// Fixed here; Unity reports the platform the game is actually running on.
			get { return RuntimePlatform.WindowsWebPlayer; }
		}

		// The level is swapped in at the start of the next frame.
		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			return EngineHost.QueueLevel(levelName);
		}

		// All levels are local.
		public static bool CanStreamedLevelBeLoaded(string levelName)
		{
			return true;
		}

		public static float GetStreamProgressForLevel(string levelName)
		{
			// Always complete here, unlike Unity, where it is the level's download progress from 0
			// to 1.
			return 1f;
		}

		// The page's side: one printed line per call.
		public static void ExternalCall(string functionName, params object[] args)
		{
			// Unity calls the named JavaScript function in the hosting web page; this stub only
			// prints the call, with strings in quotes and any argument longer than 100 characters
			// shown as its length.
			StringBuilder sb = new StringBuilder("page: ").Append(functionName).Append('(');
			for (int i = 0; args != null && i < args.Length; i++)
			{
				if (i > 0)
				{
					sb.Append(", ");
				}
				object a = args[i];
				string s = a == null ? "null" : Convert.ToString(a, CultureInfo.InvariantCulture);
				if (s.Length > 100)
				{
					sb.Append('<').Append(s.Length).Append(" chars>");
				}
				else
				{
					sb.Append(a is string ? "\"" + s + "\"" : s);
				}
			}
			EngineHost.Print(sb.Append(')').ToString());
		}

		public static void ExternalEval(string script)
		{
			// Prints the script instead of running it in the page as Unity does.
			EngineHost.Print("page: eval " + script);
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal bool done;
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}

	public static class Time
	{
		// Scaled game time.
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; } = 0.02f;
		public static float fixedDeltaTime { get; internal set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		// The real frame time.
		public static float unscaledDeltaTime { get; internal set; } = 0.02f;

		internal static void Reset()
		{
			time = 0f;
			deltaTime = 0.02f;
			fixedDeltaTime = 0.02f;
			timeScale = 1f;
			unscaledDeltaTime = 0.02f;
		}
	}

	public static class Screen
	{
		// Settable by the host.
		public static int width { get; set; } = 800;
		public static int height { get; set; } = 600;
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			EngineHost.Print(Text(message));
		}

		public static void LogError(object message)
		{
			EngineHost.Print("error: " + Text(message));
		}

		public static void LogWarning(object message)
		{
			EngineHost.Print("warning: " + Text(message));
		}

		static string Text(object message)
		{
			return message == null ? "Null" : message.ToString();
		}
	}

	// Kept in a text file (key=type:value lines) named by JETSKI_PREFS, default jetski.prefs.txt.
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static bool loaded;

		static string FilePath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("JETSKI_PREFS");
				return string.IsNullOrEmpty(p) ? "jetski.prefs.txt" : p;
			}
		}

		internal static void Load()
		{
			values.Clear();
			loaded = true;
			string path = FilePath;
			if (!File.Exists(path))
			{
				return;
			}
			foreach (string line in File.ReadAllLines(path))
			{
				int eq = line.IndexOf('=');
				int colon = eq < 0 ? -1 : line.IndexOf(':', eq + 1);
				if (colon < 0)
				{
					continue;
				}
				string key = line.Substring(0, eq);
				string type = line.Substring(eq + 1, colon - eq - 1);
				string text = line.Substring(colon + 1);
				if (type == "int")
				{
					values[key] = int.Parse(text, CultureInfo.InvariantCulture);
				}
				else if (type == "float")
				{
					values[key] = float.Parse(text, CultureInfo.InvariantCulture);
				}
			}
		}

		static object Get(string key)
		{
			if (!loaded)
			{
				Load();
			}
			object v;
			values.TryGetValue(key, out v);
			return v;
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			object v = Get(key);
			return v is int ? (int)v : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			object v = Get(key);
			return v is float ? (float)v : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Get(key);
			values[key] = value;
		}

		public static void SetFloat(string key, float value)
		{
			Get(key);
			values[key] = value;
		}

		public static bool HasKey(string key)
		{
			return Get(key) != null;
		}

		public static void Save()
		{
			Get("");
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in values)
			{
				if (kv.Value is int)
				{
					sb.Append(kv.Key).Append("=int:").Append(((int)kv.Value).ToString(CultureInfo.InvariantCulture)).Append('\n');
				}
				else
				{
					sb.Append(kv.Key).Append("=float:").Append(((float)kv.Value).ToString("R", CultureInfo.InvariantCulture)).Append('\n');
				}
			}
			File.WriteAllText(FilePath, sb.ToString());
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName)
		{
		}
	}
}
