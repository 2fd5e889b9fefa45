// Stand-in for the Unity engine: Input (keys pressed by the host for one frame, axes held until changed) and KeyCode.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276
	}

	public static class Input
	{
		static readonly HashSet<string> next = new HashSet<string>();
		static readonly HashSet<string> down = new HashSet<string>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		internal static void Press(string key)
		{
			next.Add(key.ToLowerInvariant());
		}

		internal static void SetAxis(string name, float value)
		{
			axes[name] = value;
		}

		internal static void BeginFrame()
		{
			down.Clear();
			down.UnionWith(next);
			next.Clear();
		}

		internal static void EndFrame()
		{
			down.Clear();
		}

		internal static void Reset()
		{
			next.Clear();
			down.Clear();
			axes.Clear();
		}

		public static float GetAxis(string axisName)
		{
			float v;
			return axes.TryGetValue(axisName, out v) ? v : 0f;
		}

		public static bool GetKey(KeyCode key)
		{
			// GetKey is true only in the frame the host pressed the key, just as GetKeyDown is;
			// Unity's GetKey stays true for as long as the key is held.
			return down.Contains(Name(key));
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return down.Contains(Name(key));
		}

		public static bool GetKeyDown(string name)
		{
			return down.Contains(name);
		}

		// Unity's key names: "p", "space", "1", "up", ...
		static string Name(KeyCode key)
		{
			if (key >= KeyCode.A && key <= KeyCode.Z)
			{
				return ((char)key).ToString();
			}
			if (key >= KeyCode.Alpha0 && key <= KeyCode.Alpha9)
			{
				return ((char)('0' + (key - KeyCode.Alpha0))).ToString();
			}
			switch (key)
			{
				case KeyCode.UpArrow:
					return "up";
				case KeyCode.DownArrow:
					return "down";
				case KeyCode.RightArrow:
					return "right";
				case KeyCode.LeftArrow:
					return "left";
				default:
					return key.ToString().ToLowerInvariant();
			}
		}
	}
}
