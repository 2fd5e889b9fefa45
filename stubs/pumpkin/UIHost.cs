// Stand-in for the Flash UI library: the host's side, clicking clips by name and showing the stage as text.
using System.Collections.Generic;
using pumpkin.events;
using pumpkin.text;

namespace pumpkin.display
{
	public static class UIHost
	{
		// The topmost visible clip of that name (inside visible parents) gets MOUSE_DOWN then CLICK,
		// as the mouse hits what is drawn last.
		public static bool Click(string name)
		{
			MovieClip clip = Search(MovieClipOverlayCameraBehaviour.CurrentStage, name, true);
			if (clip == null)
			{
				return false;
			}
			clip.dispatchEvent(new MouseEvent(MouseEvent.MOUSE_DOWN));
			clip.dispatchEvent(new MouseEvent(MouseEvent.CLICK));
			return true;
		}

		// The topmost clip of that name on the stage, visible or not.
		public static MovieClip Find(string name)
		{
			return Search(MovieClipOverlayCameraBehaviour.CurrentStage, name, false);
		}

		// The visible UI, one line per object, two spaces of indent per depth:
		// clips as `name [label]` (or `name [frame N]` before any label), texts as `name: "text"`.
		// A clip without a name shows its symbol class in brackets, e.g. `(mcIngameClass)`.
		public static string Show()
		{
			List<string> lines = new List<string>();
			Stage stage = MovieClipOverlayCameraBehaviour.CurrentStage;
			if (stage != null)
			{
				ShowChildren(stage, "", lines);
			}
			return string.Join("\n", lines);
		}

		private static void ShowChildren(DisplayObjectContainer container, string indent, List<string> lines)
		{
			foreach (DisplayObject child in container.children)
			{
				if (!child.visible)
				{
					continue;
				}
				MovieClip clip = child as MovieClip;
				TextField field = child as TextField;
				if (clip != null)
				{
					string label = clip.currentLabel != null ? clip.currentLabel : "frame " + clip.currentFrame;
					lines.Add(indent + ClipName(clip) + " [" + label + "]");
					ShowChildren(clip, indent + "  ", lines);
				}
				else if (field != null)
				{
					string text = (field.text ?? "").Replace("\r", "").Replace("\n", "\\n");
					lines.Add(indent + (string.IsNullOrEmpty(child.name) ? "(text)" : child.name) + ": \"" + text + "\"");
				}
			}
		}

		private static string ClipName(MovieClip clip)
		{
			if (!string.IsNullOrEmpty(clip.name))
			{
				return clip.name;
			}
			return "(" + (clip.linkage != null ? clip.linkage.symbol : "clip") + ")";
		}

		private static MovieClip Search(DisplayObjectContainer container, string name, bool visibleOnly)
		{
			if (container == null)
			{
				return null;
			}
			for (int i = container.children.Count - 1; i >= 0; i--)
			{
				MovieClip clip = container.children[i] as MovieClip;
				if (clip == null || (visibleOnly && !clip.visible))
				{
					continue;
				}
				if (clip.name == name)
				{
					return clip;
				}
				MovieClip found = Search(clip, name, visibleOnly);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}
	}
}
