/*
 * Respawns a vehicle at the nearest respawn point at or behind its track position. The points are
 * children of "Respawn_points", each with its own VehicleTrackData. Lanes near other vehicles are
 * avoided.
 */
using UnityEngine;

public class ResetToTrack : MonoBehaviour {
		
	protected float[] respawnTrackPositions;
	protected int frameCount = 0;
    protected VehicleTrackData playerTrackData;
	protected GameObject respawnPoints;
	public float fadeOutTime = 1f;
	public float fadeInTime = 1f;
	
	void Awake(){
		playerTrackData = GetComponent<VehicleTrackData>();
		respawnPoints = GameObject.Find("Respawn_points");
	}
	
	
	/// <summary>
	/// With points at 100, 250 and 400 and the vehicle at 300, the differences are 200, 50 and
	/// -100, so 250 wins. If no point lies behind, nothing moves.
	/// </summary>
	public void ResetVehicle(){
			float currentPos = playerTrackData.TrackPosition;
				
			float diff = 10000f;
			float currDiff;
			int resIndex = -1;
		    float respPoint  = 0;
			for(int i = 0; i < respawnPoints.transform.childCount; i++){
				respPoint = respawnPoints.transform.GetChild(i).GetComponent<VehicleTrackData>().TrackPosition;
				currDiff = currentPos - respPoint;
				Debug.Log("DIFF" + currDiff + "min" + (currDiff < diff) + "pla" + currentPos);
				if(currDiff >= 0 && currDiff < diff){
					diff = currDiff;
					resIndex = i;
				}
			}
			
			if(resIndex < 0){
				return;
			}
			
			VehicleTrackData respawnVehicleTrackData = respawnPoints.transform.GetChild(resIndex).GetComponent<VehicleTrackData>();
			
			float respStartPos = respawnVehicleTrackData.TrackPosition;
			float respTrackY = respawnVehicleTrackData.Trasversal;
			Vector3 tokenPos = respawnVehicleTrackData.TokenPosition;
			float minDist = 5f;
			float minTrasversalDist = 0.25f;
			VehicleTrackData otherVehicleTrackData;
			foreach(VehicleRaceData vehicleRaceData in RacingManager.Instance.vehicles){
				otherVehicleTrackData = vehicleRaceData.gameObject.GetComponent<VehicleTrackData>();
				currDiff = otherVehicleTrackData.TrackPosition - respStartPos;
				// A racer between 25 behind and 5 ahead of the point, with a transversal offset
				// within 0.25, blocks it. Only the first one found shifts the spawn 5.25 along
				// Cross(up, tangent), the tangent's right.
				if(currDiff < minDist && Mathf.Abs(currDiff) < 25f){
					float trasvDiff = otherVehicleTrackData.Trasversal	 - respTrackY;
					Debug.Log("DELTA T" + trasvDiff + "diff" + currDiff);
					if(Mathf.Abs(trasvDiff) < minTrasversalDist){
						Debug.Log("PROBLEM");
						tokenPos = tokenPos + Vector3.Cross(Vector3.up,respawnVehicleTrackData.TokenTangent)*5.25f;
						break;
					}
				}
			}
			
			// Spawns at a fixed height of 2.5 and is launched along the track at 25.
			tokenPos.y = 2.5f;
			transform.position = tokenPos;
			transform.rotation = Quaternion.LookRotation(respawnVehicleTrackData.TokenTangent);
			// Reset Velocity
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
			rigidbody.velocity = respawnVehicleTrackData.TokenTangent*25f;
			Debug.Log("RESET" + respTrackY);
	}
	
 
	void Update () {
		
	}
}
