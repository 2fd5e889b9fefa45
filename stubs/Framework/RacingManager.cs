// Stand-in for the racing framework: RacingManager, the race's vehicles, laps, track and ranking.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RacingManager : SBS.Core.Singleton<RacingManager>
{
	public int laps = 3;
	public Track track;
	public List<VehicleRaceData> vehicles = new List<VehicleRaceData>();

	public void SendMessageToVehicles(string methodName)
	{
		foreach (VehicleRaceData v in vehicles.ToArray())
		{
			v.gameObject.SendMessage(methodName);
		}
	}

	public void SendMessageToVehicles(string methodName, object value)
	{
		foreach (VehicleRaceData v in vehicles.ToArray())
		{
			v.gameObject.SendMessage(methodName, value);
		}
	}

	void FixedUpdate()
	{
		UpdatePositions();
	}

	// Finished vehicles first in finishing order, then the others by race track position.
	internal void UpdatePositions()
	{
		List<VehicleRaceData> ranked = vehicles.Where(v => v != null)
			.OrderBy(v => v.RaceEnded ? 0 : 1)
			.ThenBy(v => v.RaceEnded ? v.finishTime : 0f)
			.ThenByDescending(v => v.RaceTrackPosition)
			.ToList();
		for (int i = 0; i < ranked.Count; i++)
		{
			ranked[i].SetPosition(i + 1);
		}
	}
}
