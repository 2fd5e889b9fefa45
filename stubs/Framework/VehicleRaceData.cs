// Stand-in for the racing framework: VehicleRaceData, a vehicle's lap, position and race time.
using UnityEngine;

public class VehicleRaceData : MonoBehaviour
{
	VehicleTrackData trackData;
	bool raceStarted = false;
	bool raceEnded = false;
	// Times the vehicle crossed the line forward minus backward since OnGo; -1 while it is behind the line at the start.
	int crossings = 0;
	int bestCrossings = 0;
	float previousTrackPos = 0f;
	float goTime = 0f;
	float lapStartTime = 0f;
	float raceTime = 0f;
	float lastLapTime = 0f;
	int position = 0;
	internal float finishTime = 0f;

	// 1 at the start; stays at the last lap once the race has raceEnded.
	public int Lap
	{
		get { return System.Math.Max(1, System.Math.Min(bestCrossings + 1, Laps)); }
	}

	public int Position
	{
		get { return position; }
	}

	public bool RaceEnded
	{
		get { return raceEnded; }
	}

	// Seconds of master time since OnGo; stops at the finish.
	public float RaceTime
	{
		get { return raceTime; }
	}

	public float LastLapTime
	{
		get { return lastLapTime; }
	}

	public float RaceTrackPosition
	{
		get
		{
			float pos = trackData.TrackPosition;
			return (raceStarted ? crossings : StartCrossings(pos)) * TrackLength + pos;
		}
	}

	int Laps
	{
		get { return RacingManager.Instance != null ? RacingManager.Instance.laps : 0; }
	}

	float TrackLength
	{
		get { return RacingManager.Instance != null && RacingManager.Instance.track != null ? RacingManager.Instance.track.Length : 0f; }
	}

	static float Now
	{
		get { return TimeManager.Instance.MasterSource.TotalTime; }
	}

	// A vehicle waiting in the last quarter is behind the line: its first crossing starts lap 1.
	int StartCrossings(float pos)
	{
		return pos > 0.75f * TrackLength ? -1 : 0;
	}

	void Awake()
	{
		trackData = GetComponent<VehicleTrackData>();
	}

	internal void SetPosition(int p)
	{
		if (p != position)
		{
			position = p;
			gameObject.SendMessage("OnRacePosChanged", this, SendMessageOptions.DontRequireReceiver);
		}
	}

	void FixedUpdate()
	{
		float length = TrackLength;
		if (!raceStarted || length <= 0f)
		{
			return;
		}
		float pos = trackData.TrackPosition;
		if (previousTrackPos > 0.75f * length && pos < 0.25f * length)
		{
			crossings++;
		}
		else if (previousTrackPos < 0.25f * length && pos > 0.75f * length)
		{
			crossings--;
		}
		previousTrackPos = pos;
		if (raceEnded)
		{
			return;
		}
		raceTime = Now - goTime;
		if (crossings <= bestCrossings)
		{
			return;
		}
		bestCrossings = crossings;
		if (bestCrossings < 1)
		{
			return;
		}
		lastLapTime = Now - lapStartTime;
		lapStartTime = Now;
		if (bestCrossings >= Laps)
		{
			raceEnded = true;
			finishTime = Now;
			RacingManager.Instance.UpdatePositions();
		}
		gameObject.SendMessage("OnRaceLapChanged", this, SendMessageOptions.DontRequireReceiver);
	}

	void OnGo()
	{
		raceStarted = true;
		raceEnded = false;
		float pos = trackData.TrackPosition;
		crossings = StartCrossings(pos);
		bestCrossings = crossings;
		previousTrackPos = pos;
		goTime = Now;
		lapStartTime = goTime;
		raceTime = 0f;
		lastLapTime = 0f;
	}

	void ResetRace()
	{
		raceStarted = false;
		raceEnded = false;
		crossings = 0;
		bestCrossings = 0;
		raceTime = 0f;
		lastLapTime = 0f;
	}
}
