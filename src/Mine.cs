/*
 * Floating, spinning mine. A non-trigger collider entering it may explode it, which hides and
 * disables it, spawns an explosion, plays a sound and sends OnMineExplosion to the collider.
 * Update then respawns it once twelve seconds have passed and the player is over 200 track units
 * away, while ResetRace respawns it at once. Every respawn opens a 3.5 second window with no
 * explosions.
 */
using UnityEngine;
using System;

public class Mine : MonoBehaviour 
{
	public AudioClip[] explosion;
	protected AudioSource audioSource;
	JetSkiGameManager jetSkiGameManager;
	protected VehicleTrackData playerTrackData;
	protected float mineTrackPos = -1.0f;
	protected float lastRespawnTime = -1.0f;
	protected float destructionTime = -1.0f;

	void Start () 
	{
		jetSkiGameManager = GameObject.Find("Managers").GetComponentInChildren<JetSkiGameManager>();
		audioSource = GetComponent<AudioSource>();
		playerTrackData = GameObject.Find("Player").GetComponent<VehicleTrackData>();
	}
	
	void ResetRace()
	{
		Respawn();
	}

	void OnTriggerEnter(Collider other) 
	{
		if (other.isTrigger) return;
		float curTime = TimeManager.Instance.MasterSource.TotalTime;
		// lastRespawnTime starts at -1, so before any respawn the mine can explode once TotalTime
		// passes 2.5.
		bool explode = (curTime - lastRespawnTime) > 3.5f;
		
		if (other.gameObject.tag != "Player") {
			float deltaTrackPosition = other.gameObject.GetComponent<PlayerController>().DeltaTrackPos;
		
			// Other vehicles set it off only when delta is between -16 and 40 or at least 100:
			// deltas of 30 and 120 explode, while -20 and 60 do not.
			if (deltaTrackPosition < -16.0f || (deltaTrackPosition > 40.0f && deltaTrackPosition < 100.0f)) {
				explode = false;
			}
		}
		
		if (!explode) return;
		
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		
		foreach (Renderer renderer in renderers) {
			renderer.enabled = false;
		}
		
		GetComponent<BoxCollider>().enabled = false;
		GetComponent<Buoyancy>().enabled = false;
		GetComponent<Rigidbody>().useGravity = false;
		
		jetSkiGameManager.AddExplosion(transform.position + Vector3.up * 0.7f);
		destructionTime = TimeManager.Instance.MasterSource.TotalTime;
		
		if(SoundsManager.Instance.SoundsActive)
		{
			// Range(0,2) picks clip 0 or 1.
			audioSource.clip = explosion[UnityEngine.Random.Range(0,2)];
			SoundsManager.Instance.PlaySource(audioSource);
		}

		other.SendMessage("OnMineExplosion",this);
	}
	
	void Respawn()
	{
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		
		foreach (Renderer renderer in renderers) {
			renderer.enabled = true;
		}
		
		GetComponent<BoxCollider>().enabled = true;
		GetComponent<Buoyancy>().enabled = true;		
		GetComponent<Rigidbody>().useGravity = true;
		lastRespawnTime = TimeManager.Instance.MasterSource.TotalTime;
		
		destructionTime = -1.0f;
	}
	
	void Update () 
	{
		if (mineTrackPos <= 0.0f) {
			// Re-read on each frame while the stored value is zero or below.
			mineTrackPos = GetComponent<VehicleTrackData>().TrackPosition;
		}
		
		if (destructionTime > 0.0f) {
			// if 12 seconds have passed and the player is more than 200 meters away, respawn again
			float playerTrackPos = playerTrackData.TrackPosition;
			float deltaPos = Math.Abs(playerTrackPos - mineTrackPos);
			float currentTime = TimeManager.Instance.MasterSource.TotalTime;
			
			// Example: the player at 950 and the mine at 700 give 250, so the mine returns after
			// 12 seconds; at 100 apart it keeps waiting.
			if (currentTime - destructionTime > 12.0f && deltaPos > 200.0f) {
				Respawn();
			}
		} else {
			transform.Rotate(0.0f, TimeManager.Instance.MasterSource.DeltaTime * 40.0f, 0.0f);
		}
	}
}
