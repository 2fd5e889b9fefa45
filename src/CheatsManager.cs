/*
 * Debug keyboard shortcuts, polled every frame from Update. They slow time, teleport the player,
 * switch or blend camera modes, spawn interface drops, fade music and open interface reward pages.
 * References are gathered in OnLevelStarted_Managers, so keys that use them only work after that
 * call.
 */
using UnityEngine;

public class CheatsManager : MonoBehaviour {

	protected bool topCameraActive;
	protected FiniteStateMachine camFsm;
	protected VehiclePhysicsSimple vehiclePhysics;
	protected JetSkiCameraManager cameraManager;
	protected JetSkiInterface _interface;
	protected JetSkiSoundsManager soundsManager;

	public GameObject playerRef;

	#region Mono
	void OnGUI()
    {
    }
	
	
	void OnLevelStarted_Managers()
	{
		// Finds the player by the object name "Player", not by tag.
		playerRef = GameObject.Find("Player");
		cameraManager = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<JetSkiCameraManager>();
		vehiclePhysics = playerRef.GetComponent<VehiclePhysicsSimple>();
		_interface = GameObject.FindGameObjectWithTag("Interface").GetComponent<JetSkiInterface>();
		soundsManager = GameObject.FindGameObjectWithTag("GameManagers").GetComponent<JetSkiSoundsManager>();
		useGUILayout = false;
	}
	
	void HandleCheats()
	{
		// Key 1 sets the master time multiplier to 0.1, a tenth of normal speed, and key 2
		// restores 1.
		if(Input.GetKeyDown("1"))
		{
			TimeManager.Instance.MasterSource.TimeMultiplier = .1f;
		}
		if(Input.GetKeyDown("2"))
		{
			TimeManager.Instance.MasterSource.TimeMultiplier = 1f;
		}
		if(Input.GetKeyDown("3"))
		{
		}
		if(Input.GetKeyDown("4"))
		{
			// Needs a scene object named CheatPos, which gives the target position.
			playerRef.transform.position = GameObject.Find("CheatPos").transform.position;
		}
		if(Input.GetKeyDown("t"))
   		{
          // The flag records only what this key last chose. Key y switches to the follow camera
          // without clearing it.
          topCameraActive = !topCameraActive;
          
          if(topCameraActive)
          	cameraManager.SendMessage("OnTopCamera");
          else
          	cameraManager.SendMessage("OnFollowCamera");
   		}
		
		
		if(Input.GetKeyDown("y"))
   		{
          cameraManager.SendMessage("OnFollowCamera");
          // SendMessage also reaches private receivers, so AirThrottle.SetAIEnabled(false) on the
          // player sets enabled to true.
          playerRef.gameObject.SendMessage("SetAIEnabled", false);
   		}
   		
		//REVENGE
		if(Input.GetKeyDown("r"))
   		{
          cameraManager.StartInterpolation(JetSkiCameraManager.CamStates.follow, 1.5f);
   		}

		if(Input.GetKeyDown("e"))
   		{
          cameraManager.StartInterpolation(JetSkiCameraManager.CamStates.startCameraTwo, 0.5f);
   		}
		
		if(Input.GetKeyDown("l"))
   		{
          _interface.CreateDrops(15, 15);
   		}
		
		if(Input.GetKeyDown("p"))
		{
			soundsManager.FadeMusic();		
		}
		
		if(Input.GetKeyDown("6"))
   		{
          // Keys 6, 7 and 8 look up the interface by tag each time rather than using _interface.
          GameObject.FindGameObjectWithTag("Interface").GetComponent<JetSkiInterface>().State = JetSkiInterface.NegRewardPage;
   		}
		
		if(Input.GetKeyDown("7"))
   		{
			Debug.Log("FO!!");
          	GameObject.FindGameObjectWithTag("Interface").GetComponent<JetSkiInterface>().State = JetSkiInterface.RewardPage;
   		}
		
		if(Input.GetKeyDown("8"))
		{
			GameObject.FindGameObjectWithTag("Interface").GetComponent<JetSkiInterface>().State = JetSkiInterface.FinalRewardPage;	
		}
	}
	
	void Update()
   	{
		HandleCheats();
	}



	#endregion
}
