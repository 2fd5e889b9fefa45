// Stand-in for the racing framework: InterpolatedTimeEffects, queued slow-motion curves on the master clock.
using System.Collections.Generic;
using UnityEngine;

public class InterpolatedTimeEffects : MonoBehaviour
{
	class Effect
	{
		public float duration, from, to;
	}

	TimeSource timeSource = new TimeSource();
	Queue<Effect> effects = new Queue<Effect>();
	float effectStart = -1f;

	// Real time, stopped while the master clock is paused.
	public TimeSource TimeSource
	{
		get { return timeSource; }
	}

	// Effects run one after another, each moving the master TimeMultiplier linearly from one factor to the other.
	public void AddInterpEffect(float duration, float startTimeFactor, float endTimeFactor)
	{
		Effect e = new Effect();
		e.duration = duration;
		e.from = startTimeFactor;
		e.to = endTimeFactor;
		effects.Enqueue(e);
	}

	void Update()
	{
		TimeSource master = TimeManager.Instance.MasterSource;
		if (master.IsPaused)
		{
			return;
		}
		timeSource.Advance(Time.unscaledDeltaTime);
		while (effects.Count > 0)
		{
			Effect e = effects.Peek();
			if (effectStart < 0f)
			{
				effectStart = timeSource.TotalTime;
			}
			float t = e.duration > 0f ? (timeSource.TotalTime - effectStart) / e.duration : 1f;
			master.TimeMultiplier = Mathf.Lerp(e.from, e.to, t);
			if (t < 1f)
			{
				break;
			}
			// The next effect starts where this one ended.
			effects.Dequeue();
			effectStart = effects.Count > 0 ? effectStart + e.duration : -1f;
		}
	}
}
