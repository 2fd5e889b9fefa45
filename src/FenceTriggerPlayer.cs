/*
 * When the Player-tagged collider enters, restarts the follow camera and ready-go sequence over
 * 1.5 seconds, resets vehicle and ocean scale and starts the player's big jump; other vehicles may
 * also be sent StartBigJump.
 */
using UnityEngine;

public class FenceTriggerPlayer : MonoBehaviour {
	protected JetSkiCameraManager cameraManager;
	protected float oceanStartScale;
	protected Ocean ocean;
	
	void Start ()
	{
		cameraManager = GameObject.Find("Main Camera").GetComponent<JetSkiCameraManager>();
		ocean = GameObject.Find("Ocean").GetComponent<Ocean>();
		oceanStartScale = ocean.scale;
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (other.isTrigger) return;
	
		float readyGoTime = 1.5f;
		
		if (other.gameObject.tag == "Player") {
			cameraManager.StartInterpolation(JetSkiCameraManager.CamStates.follow,readyGoTime);
			cameraManager.SendMessage("OnStartCam");
			
			GameObject.FindGameObjectWithTag("GameManagers").SendMessage("OnStartReadyGo",readyGoTime);
			other.gameObject.SendMessage("StartBigJump");
			RacingManager.Instance.SendMessageToVehicles("OnResetScale",1.11f);

			ocean.scale = oceanStartScale;
		}
		
		// Integer Random.Range excludes 2, so any collider, the player included, jumps half the
		// time; names containing CPU1 always jump.
		if (Random.Range(0,2) == 1 || other.gameObject.name.Contains("CPU1")) {
			other.gameObject.SendMessage("StartBigJump");
		}
	}
}
