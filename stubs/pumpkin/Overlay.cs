// Stand-in for the Flash UI library: the overlay camera behaviour that holds the stage and runs its clips.
using System.Collections.Generic;
using UnityEngine;

namespace pumpkin.display
{
	public class MovieClipOverlayCameraBehaviour : MonoBehaviour
	{
		public static string overlayCameraName = "UICamera";

		private static MovieClipOverlayCameraBehaviour current;
		private Stage theStage = new Stage();

		static MovieClipOverlayCameraBehaviour()
		{
			EngineHost.Resetting += DropInstance;
		}

		// Made on first use: an object of the current scene named overlayCameraName, not kept. A level
		// load destroys it with the scene, and the next use makes a new one with an empty stage.
		public static MovieClipOverlayCameraBehaviour instance
		{
			get
			{
				if (current == null)
				{
					GameObject go = new GameObject(overlayCameraName);
					current = go.AddComponent<MovieClipOverlayCameraBehaviour>();
				}
				return current;
			}
		}

		public Stage stage { get { return theStage; } }

		// The stage if the camera is there, without making it (for the host).
		internal static Stage CurrentStage { get { return current == null ? null : current.theStage; } }

		private static void DropInstance()
		{
			current = null;
		}

		// Every clip in the display list moves on one frame, depth first, visible or not.
		private void Update()
		{
			List<MovieClip> clips = new List<MovieClip>();
			Collect(theStage, clips);
			foreach (MovieClip clip in clips)
			{
				clip.NextFrame();
			}
		}

		private static void Collect(DisplayObjectContainer container, List<MovieClip> clips)
		{
			foreach (DisplayObject child in container.children)
			{
				MovieClip clip = child as MovieClip;
				if (clip != null)
				{
					clips.Add(clip);
					Collect(clip, clips);
				}
			}
		}
	}
}
