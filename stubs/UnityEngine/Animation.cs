// Stand-in for the Unity engine: legacy Animation (states by clip name, time, layers, wrap modes, clip events); no poses.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Loop = 2,
		ClampForever = 8
	}

	public enum AnimationBlendMode
	{
		Blend = 0,
		Additive = 1
	}

	public class AnimationEvent
	{
		public float time { get; set; }
		public string functionName { get; set; }
		public string stringParameter { get; set; } = "";
	}

	public class AnimationClip : Object
	{
		internal readonly List<AnimationEvent> events = new List<AnimationEvent>();

		// Settable in the stand-in; a blank clip lasts one second.
		public float length { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }

		public void AddEvent(AnimationEvent evt)
		{
			events.Add(evt);
		}
	}

	public class AnimationState
	{
		bool playing;
		// Set when the state starts playing, so an event at its start time fires too.
		internal bool fresh;

		public string name { get; set; }
		public AnimationClip clip { get; internal set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public int layer { get; set; }
		public AnimationBlendMode blendMode { get; set; }
		public WrapMode wrapMode { get; set; }

		// True while the state plays.
		public bool enabled
		{
			get { return playing; }
			set
			{
				if (value && !playing)
				{
					fresh = true;
				}
				playing = value;
			}
		}

		public float length
		{
			get { return clip.length; }
		}

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}

		internal AnimationState Copy()
		{
			return (AnimationState)MemberwiseClone();
		}
	}

	public class Animation : Behaviour
	{
		List<AnimationState> states = new List<AnimationState>();
		AnimationClip defaultClip;

		// The default clip; setting it also adds it as a state of its name.
		public AnimationClip clip
		{
			get { return defaultClip; }
			set
			{
				defaultClip = value;
				if (value != null && Find(value.name) == null)
				{
					AddClip(value, value.name);
				}
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState s = Find(newName);
			if (s == null)
			{
				s = new AnimationState();
				states.Add(s);
			}
			s.name = newName;
			s.clip = clip;
			s.wrapMode = clip.wrapMode;
			s.time = 0f;
		}

		// An unknown name gets a blank placeholder clip (one second long).
		public AnimationState this[string name]
		{
			get
			{
				AnimationState s = Find(name);
				if (s == null)
				{
					AnimationClip blank = new AnimationClip();
					blank.name = name;
					AddClip(blank, name);
					s = Find(name);
				}
				return s;
			}
		}

		AnimationState Find(string name)
		{
			foreach (AnimationState s in states)
			{
				if (s.name == name)
				{
					return s;
				}
			}
			return null;
		}

		public bool isPlaying
		{
			get { return states.Exists(s => s.enabled); }
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = Find(name);
			return s != null && s.enabled;
		}

		public bool Play()
		{
			return defaultClip != null && Play(defaultClip.name);
		}

		// Other states on the same layer stop (keeping their time). A state not playing starts at
		// its current time, or at 0 if it had run to its end.
		public bool Play(string animation)
		{
			AnimationState s = this[animation];
			foreach (AnimationState other in states)
			{
				if (other != s && other.layer == s.layer)
				{
					other.enabled = false;
				}
			}
			if (!s.enabled)
			{
				if (s.time >= s.length)
				{
					s.time = 0f;
				}
				s.enabled = true;
			}
			return true;
		}

		public void CrossFade(string animation)
		{
			Play(animation);
		}

		public void CrossFade(string animation, float fadeLength)
		{
			Play(animation);
		}

		// Stopping rewinds, as in Unity.
		public void Stop(string name)
		{
			AnimationState s = Find(name);
			if (s != null)
			{
				s.enabled = false;
				s.time = 0f;
			}
		}

		internal override void OnCloned()
		{
			List<AnimationState> old = states;
			states = new List<AnimationState>();
			foreach (AnimationState s in old)
			{
				states.Add(s.Copy());
			}
		}

		// Advances the playing states and fires the clip events their time passed.
		internal void Tick(float dt)
		{
			List<AnimationEvent> due = new List<AnimationEvent>();
			foreach (AnimationState s in states.ToArray())
			{
				float step = dt * s.speed;
				if (!s.enabled || step <= 0f)
				{
					continue;
				}
				float len = s.length;
				float prev = s.time;
				float now = prev + step;
				bool fresh = s.fresh;
				s.fresh = false;
				if (s.wrapMode == WrapMode.Loop && len > 0f)
				{
					if (now >= len)
					{
						Collect(s, prev, len, fresh, due);
						now %= len;
						Collect(s, 0f, now, true, due);
					}
					else
					{
						Collect(s, prev, now, fresh, due);
					}
					s.time = now;
				}
				else
				{
					Collect(s, prev, Math.Min(now, len), fresh, due);
					if (now < len)
					{
						s.time = now;
					}
					else if (s.wrapMode == WrapMode.ClampForever)
					{
						s.time = len;
					}
					else
					{
						s.time = 0f;
						s.enabled = false;
					}
				}
			}
			foreach (AnimationEvent e in due)
			{
				if (!destroyed && !string.IsNullOrEmpty(e.functionName))
				{
					gameObject.SendMessage(e.functionName, e.stringParameter, SendMessageOptions.DontRequireReceiver);
				}
			}
		}

		static void Collect(AnimationState s, float from, float to, bool includeFrom, List<AnimationEvent> due)
		{
			foreach (AnimationEvent e in s.clip.events)
			{
				if ((e.time > from || (includeFrom && e.time >= from)) && e.time <= to)
				{
					due.Add(e);
				}
			}
		}
	}
}
