// Stand-in for the racing framework: LevelRoot, the root object of each level, and VehiclesManager.
using System.Collections.Generic;
using UnityEngine;

public class LevelRoot : SBS.Core.Singleton<LevelRoot>
{
	// Readies the level's tracks (their length) before the level starts.
	public void Initialize()
	{
		foreach (Track track in GetComponentsInChildren<Track>())
		{
			track.Initialize();
		}
	}
}

public class VehiclesManager : SBS.Core.Singleton<VehiclesManager>
{
	public List<GameObject> vehicles = new List<GameObject>();

	public void AddVehicle(GameObject vehicle)
	{
		if (!vehicles.Contains(vehicle))
		{
			vehicles.Add(vehicle);
		}
	}

	public void RemoveVehicle(GameObject vehicle)
	{
		vehicles.Remove(vehicle);
	}
}
