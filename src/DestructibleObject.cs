/*
 * Drives a one-shot destructible set piece. A human player reaching a child DestructionTrigger
 * calls TriggerEnter, which plays the root animation, swaps two object groups, optionally reroutes
 * AI branches and starts the destruction camera. ResetRace undoes the swap and rewinds the clip.
 * Awake caches the camera, the interface and the camera target that TriggerEnter uses.
 */
using UnityEngine;


public class DestructibleObject : MonoBehaviour
{
	public GameObject playerRef;
	public Animation anim_root;
	public int[] branchMaskAI;
	public int ActivateAtLap;
	public float camDelayTime = 0.2f;
	public float RallentyTotTime = 1.6f;
	protected bool killer = true; 
	
	public GameObject[] deactivateGameObjects;
	public GameObject[] activateGameObjects;

	protected Vector3 cameraTarget;
	protected DestructionCamera destructionCamera;
	protected JetSkiInterface jetSkiInterface;
	
	
	public bool Killer
	{
		set {killer = value;}
		get {return killer;}
	}
		
	private void ResetRace()
	{
		foreach (GameObject obj in deactivateGameObjects) {
			obj.SetActiveRecursively(true);
		}
		
		foreach (GameObject obj in activateGameObjects) {
			obj.SetActiveRecursively(false);
		}

		Debug.Log("RESET RACE" + anim_root.isPlaying + "my clip is" + anim_root.clip);
		// Speed 0 at time 0 parks the clip on its first frame until TriggerEnter sets speed 1.
		anim_root[anim_root.clip.name].normalizedTime = 0.0f;
		anim_root[anim_root.clip.name].speed = 0.0f;
		anim_root.Play();
		killer = true;
	}
	
	void TriggerEnter()
	{
		// Returns only when ActivateAtLap is positive and differs from the player's lap: with 2
		// the piece stays intact on lap 1, and with 0 it fires on any lap.
		if (ActivateAtLap != playerRef.GetComponent<VehicleRaceData>().Lap && ActivateAtLap > 0) {
			return;
		}
		
		anim_root[anim_root.clip.name].speed = 1.0f;
		anim_root.Play();
		
		foreach (GameObject obj in deactivateGameObjects) {
			obj.SetActiveRecursively(false);
		}
		
		foreach (GameObject obj in activateGameObjects) {
			obj.SetActiveRecursively(true);
		}
		
		if (branchMaskAI.Length > 0) {
			RacingManager.Instance.SendMessageToVehicles("ChangeBranches",branchMaskAI);
			jetSkiInterface.SendMessage("SetMapFrame");
		}
			
		if (RallentyTotTime > 0.0f) {
			destructionCamera.StartDestructionCamera(cameraTarget,camDelayTime,RallentyTotTime);
		}
	}
	
	void Awake()
	{
		destructionCamera = GameObject.Find("Main Camera").GetComponent<DestructionCamera>();
		jetSkiInterface = GameObject.FindGameObjectWithTag("Interface").GetComponent<JetSkiInterface>();

		// Only direct children are searched; without a match cameraTarget stays at the origin.
		foreach (Transform trans in transform) {
			if (trans.name.Contains("Camera_target")) {
				cameraTarget = trans.transform.position;
				break;
			}
		}
	}
}
