// Stand-in for the racing framework: time sources and the TimeManager that drives the master clock.
using System;
using UnityEngine;

// A clock advanced by its owner: total and frame time, a speed multiplier and counted pauses.
public class TimeSource
{
	float totalTime = 0f;
	float deltaTime = 0f;
	float timeMultiplier = 1f;
	int pauses = 0;

	internal Action<bool> PausedChanged;

	public float TotalTime
	{
		get { return totalTime; }
	}

	// Zero while paused.
	public float DeltaTime
	{
		get { return deltaTime; }
	}

	public float TimeMultiplier
	{
		get { return timeMultiplier; }
		set { timeMultiplier = value; }
	}

	public bool IsPaused
	{
		get { return pauses > 0; }
	}

	// Two Pauses need two Resumes.
	public void Pause()
	{
		pauses++;
		deltaTime = 0f;
		if (pauses == 1 && PausedChanged != null)
		{
			PausedChanged(true);
		}
	}

	public void Resume()
	{
		if (pauses == 0)
		{
			return;
		}
		pauses--;
		if (pauses == 0 && PausedChanged != null)
		{
			PausedChanged(false);
		}
	}

	internal void Advance(float realDeltaTime)
	{
		deltaTime = IsPaused ? 0f : realDeltaTime * timeMultiplier;
		totalTime += deltaTime;
	}

	internal void ClearPauses()
	{
		if (pauses > 0)
		{
			pauses = 1;
			Resume();
		}
	}
}

// Lives on the kept Managers object. Its master clock runs on real time x TimeMultiplier and sets Time.timeScale.
public class TimeManager : SBS.Core.Singleton<TimeManager>
{
	TimeSource masterSource = new TimeSource();

	public TimeSource MasterSource
	{
		get { return masterSource; }
	}

	protected override void Awake()
	{
		base.Awake();
		masterSource.PausedChanged = OnMasterPausedChanged;
	}

	void Update()
	{
		masterSource.Advance(Time.unscaledDeltaTime);
		ApplyTimeScale();
	}

	void ApplyTimeScale()
	{
		Time.timeScale = masterSource.IsPaused ? 0f : masterSource.TimeMultiplier;
	}

	void OnMasterPausedChanged(bool paused)
	{
		ApplyTimeScale();
		string message = paused ? "OnPause" : "OnResume";
		// Every root object in the scene (the engine's object list: same assembly).
		foreach (GameObject go in EngineHost.objects.ToArray())
		{
			if (go != null && go.transform.parent == null)
			{
				go.BroadcastMessage(message, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	// Sent before a level loads (from the menus): normal speed, no pause left.
	void OnLoadNewLevel()
	{
		masterSource.TimeMultiplier = 1f;
		masterSource.ClearPauses();
		ApplyTimeScale();
	}
}
