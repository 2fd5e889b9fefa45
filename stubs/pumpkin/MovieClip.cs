// Stand-in for the Flash UI library: the movie clip and its timeline (blank, as the SWF art is missing).
using System.Collections.Generic;
using pumpkin.events;
using pumpkin.swf;

namespace pumpkin.display
{
	// A blank clip has 100 frames, and every label of the missing art stands on the last one.
	// Like a Flash clip it plays from frame 1 when made, one frame per frame of the UI camera.
	public class MovieClip : DisplayObjectContainer
	{
		private const int Frames = 100;

		private Dictionary<int, EventCallback> scripts = new Dictionary<int, EventCallback>();
		internal SwfLinkage linkage;

		public int currentFrame { get; private set; } = 1;
		public string currentLabel { get; private set; }
		public bool isPlaying { get; private set; } = true;

		public MovieClip()
		{
		}

		public MovieClip(string linkage)
		{
			this.linkage = new SwfLinkage(linkage);
			blank = true;
		}

		public void gotoAndStop(int frame)
		{
			currentFrame = ClampFrame(frame);
			isPlaying = false;
		}

		public void gotoAndStop(string label)
		{
			currentLabel = label;
			currentFrame = Frames;
			isPlaying = false;
		}

		public void gotoAndPlay(int frame)
		{
			currentFrame = ClampFrame(frame);
			isPlaying = true;
		}

		public void play()
		{
			isPlaying = true;
		}

		public void stop()
		{
			isPlaying = false;
		}

		// One script per frame, as in Flash: a later one replaces the earlier.
		public void addFrameScript(int frame, EventCallback func)
		{
			scripts[ClampFrame(frame)] = func;
		}

		public void addFrameScript(string label, EventCallback func)
		{
			scripts[Frames] = func;
		}

		// One frame of the UI camera: a playing clip moves on (100 wraps to 1) and runs the
		// script of the frame it enters. A goto runs no script.
		internal void NextFrame()
		{
			if (!isPlaying)
			{
				return;
			}
			currentFrame = currentFrame == Frames ? 1 : currentFrame + 1;
			EventCallback func;
			if (scripts.TryGetValue(currentFrame, out func) && func != null)
			{
				CEvent e = new CEvent("enterFrame");
				e.currentTarget = this;
				func(e);
			}
		}

		private static int ClampFrame(int frame)
		{
			return frame < 1 ? 1 : (frame > Frames ? Frames : frame);
		}
	}
}
