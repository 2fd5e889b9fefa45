using UnityEngine;

/// <summary>
/// Sets an AI car's traction each physics step to hold it near a target distance from the human
/// car. The target moves from TargetDeltaTrackPos at the start to EndTargetDeltaTrackPos at the
/// finish.
/// </summary>
public class AIBalancer : MonoBehaviour {
	protected	VehicleRaceData	HumanVehicleRaceData;
	protected	VehicleRaceData	myVehicleRaceData;
	protected	VehicleAIBase		vehicleAiBase;
	protected	VehiclePhysicsSimple	vehiclePhysicsSimple;
	protected	Turbo					turbo;
	protected	float	TotalTrackLength; 
	protected	float	baseTraction;
	protected	float maxTraction;
	protected	float	minTraction;
	protected	bool	isHumanPlayer;	//used when the AIBalancer script is assigned to the HumanVehicle!
	protected	float	startTargetDeltaTrackPos;
	public float	TargetDeltaTrackPos = 160;
	public float	EndTargetDeltaTrackPos = -10;
	
	
	#region Mono

	// Use this for initialization
	void Awake () {
		HumanVehicleRaceData = GameObject.FindGameObjectWithTag("Player").GetComponent<VehicleRaceData>();
		myVehicleRaceData = gameObject.GetComponent<VehicleRaceData>();
		vehicleAiBase = gameObject.GetComponent<VehicleAIBase>();
		vehiclePhysicsSimple = gameObject.GetComponent<VehiclePhysicsSimple>();
		turbo = gameObject.GetComponent<Turbo>();
		
		// The human car is found by the "Player" tag. On that car this script only sets the flag
		// and never changes traction.
		if (HumanVehicleRaceData == myVehicleRaceData)
		{
			isHumanPlayer = true;
		}
		else
		{
			//set traction
			baseTraction = 6579;
			minTraction = 5483.75f;
			maxTraction = 7409.50f;
			vehiclePhysicsSimple.traction = baseTraction;	//Set base traction, never change...
		}

		startTargetDeltaTrackPos = TargetDeltaTrackPos;	//Simple copy of the start value
	}

	void OnLevelStarted()
	{
		// Progress covers all laps. It is set only on this event.
		TotalTrackLength = RacingManager.Instance.track.Length * RacingManager.Instance.laps;
	}

	void FixedUpdate () {
	
	
		if (isHumanPlayer || turbo.TurboActive)	//do nothing when turbo is active! (Specific RB bug fix)
			return;

		float	myTrackPos = myVehicleRaceData.RaceTrackPosition;
		float	relDistanceDone = Mathf.Clamp01(myTrackPos/TotalTrackLength);

		//This is used to deduce at <t> circuit time the target delta track position, 
		//If start was 60 and end was -60	<delta> is 60 - (-60) = 120. 
		//The start point is cached in startTargetDeltaTrackPos variable. 
		//Each time this function is called the target delta is computed using the current <t, relDistanceDone> relative value : 
		float	delta = startTargetDeltaTrackPos - EndTargetDeltaTrackPos;	//Interval lenght
		// With 160 and -10 the interval is 170. Halfway through the race (0.5) the target is 160 -
		// 85 = 75 ahead of the human.
		float	currentTargetDeltaTrackPos = startTargetDeltaTrackPos - delta * relDistanceDone;

		float	humanTrackPos = HumanVehicleRaceData.RaceTrackPosition;

		float	target = humanTrackPos + currentTargetDeltaTrackPos;

		// A dead band of ±10. More than 10 ahead gives minTraction, more than 10 behind gives
		// maxTraction, and in between gives baseTraction.
		float	diff = myTrackPos - target;
		if (diff > 10) {
			vehiclePhysicsSimple.traction = minTraction;
		}
		else if (diff < -10) {
			vehiclePhysicsSimple.traction = maxTraction;
		}
		else {
			vehiclePhysicsSimple.traction = baseTraction;

		}
			
	}
		#endregion
}
