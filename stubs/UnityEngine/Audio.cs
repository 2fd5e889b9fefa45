// Stand-in for the Unity engine: AudioClip (a named blank with a length) and AudioSource (plays for the clip's length, silent).
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		readonly float clipLength;

		// Stand-in only: a blank clip of the given name and length in seconds.
		public AudioClip(string name, float length)
		{
			this.name = name;
			clipLength = length;
		}

		public float length
		{
			get { return clipLength; }
		}
	}

	public class AudioSource : Behaviour
	{
		bool playing;
		float played;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		// A plain setting: the stand-in never starts a source by itself.
		public bool playOnAwake { get; set; } = true;

		public bool isPlaying
		{
			get { return playing; }
		}

		public void Play()
		{
			playing = clip != null;
			played = 0f;
		}

		public void Stop()
		{
			playing = false;
		}

		// Real (unscaled) frame time; a looping source plays until Stop.
		internal void Tick(float dt)
		{
			if (!playing)
			{
				return;
			}
			if (clip == null)
			{
				playing = false;
				return;
			}
			played += dt;
			if (!loop && played >= clip.length - 1e-5f)
			{
				playing = false;
			}
		}
	}
}
