using UnityEngine;

/// <summary>
/// During slow motion, turns the camera toward a target while AI drives the player car. It then
/// turns back and returns control.
/// </summary>
public class DestructionCamera : MonoBehaviour {


	protected	Vector3	target;
	protected	float	lerpTime;
	protected	bool	mustStop;
	protected	VehicleAIBase	playerVehicleAIBase;	//Used to set AI Flags

	protected	float	rallentyTotTime;	//time effect length

	protected	InterpolatedTimeEffects	interpTimeEffects;	//the src of time used by this script
	protected	float	startTime = -1;	//time when rotation must start
	#region Mono

	void Start()
	{
		//Fetch data
		playerVehicleAIBase = GameObject.FindGameObjectWithTag("Player").GetComponent<VehicleAIBase>();
		interpTimeEffects = gameObject.GetComponent<InterpolatedTimeEffects>();
	}

	public void StartDestructionCamera(Vector3 _target, float delayTime, float _totRallentyTime)
	{
		lerpTime = 0;
		mustStop = false;
		// The duration is measured on interpTimeEffects.TimeSource, the same clock checked in
		// LateUpdate. Rotation progress uses master delta time.
		startTime = interpTimeEffects.TimeSource.TotalTime;
		rallentyTotTime = _totRallentyTime;

		if(delayTime > 0)
			interpTimeEffects.AddInterpEffect(delayTime, 1 , 1);	//Add a delay

		interpTimeEffects.AddInterpEffect(0.45f, 1 , 0.25f);	//go very slow for the next turn...
	
		target = _target;
		// AI drives the player car for the length of the effect.
		playerVehicleAIBase.enabled = true;
	}

	public void StopDestructionCamera()
	{
		mustStop = true;
	}

	void LateUpdate()
	{
		if(TimeManager.Instance.MasterSource.IsPaused)
			return;

		// A startTime of -1 means idle. It is reset once the return rotation completes.
		if (startTime < 0)	//not started yet...
			return;

		float deltaTime = TimeManager.Instance.MasterSource.DeltaTime;
		
		float fullDeltaTime = interpTimeEffects.TimeSource.TotalTime;

		lerpTime += deltaTime * 1; 
		lerpTime = Mathf.Clamp(lerpTime, 0, 1);

		if (!mustStop) {
			Vector3 targetToCamera = target - transform.position;
			Quaternion q = Quaternion.LookRotation(targetToCamera);
			transform.rotation = Quaternion.Lerp(transform.rotation , q,lerpTime );
			// Once rallentyTotTime has passed on the time source, switch to the return phase.
			if(fullDeltaTime - startTime > rallentyTotTime)
			{
				mustStop = true;
				//coz the AI is coming in, we must invert the lerp factor to enforce continuity
				lerpTime = 1 - lerpTime;
				interpTimeEffects.AddInterpEffect(0.2f, 0.25f, 1 );	//restart the time
				playerVehicleAIBase.enabled = false;	//give back input control to user!
			}
		}
		else {
			Vector3 targetToCamera = target - transform.position;
			Quaternion q = Quaternion.LookRotation(targetToCamera); 
			transform.rotation = Quaternion.Lerp(q ,transform.rotation,lerpTime );
			//turn off and notify that the rotation have ended
			if(lerpTime >= 1)
				startTime = -1; 
		} 
	} 
	#endregion
}
