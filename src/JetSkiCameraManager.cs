/*
 * Drives the follow camera's source, target and pivot offsets from named presets, switched by
 * event handlers and by timers. SwitchCameraData chooses a preset's offsets and either writes them
 * at once or records a start value, goal and start time. HandleCameraSmoothing, run from
 * LateUpdate unless the master time source is paused, then moves the offsets toward the goal. In
 * Normal or EndJump near the water, LateUpdate also lowers the pivot and rewrites the source
 * offset's y and z each frame. Awake must run first, because it captures the camera's original
 * offsets and locates the scene objects every later step uses.
 */
using UnityEngine;
using DALTETEC.Math;

public class JetSkiCameraManager : MonoBehaviour
{
	/// <summary>
	/// Landing has no case in SwitchCameraData; only ResetRace sets it, so the next switch to any
	/// preset is never skipped as a duplicate and a Finish lock is cleared.
	/// </summary>
	public enum CameraData
	{
    Normal,
		OnRamp,
		MidRamp,
		EndRamp,
		StartJump,
    EndJump,
    Finish,
    Landing
	}
	
	public GameObject playerRef;

	protected Buoyancy buoyancy;
	protected FollowVehicleClassic followCamera;
  protected PlayerController playerCtrl;
  protected FiniteStateMachine camFsm;
	
  /// <summary>
  /// Current pivot drop; LateUpdate eases it toward its goal by at most 3 units per second.
  /// </summary>
  protected float pivotOffsetTo;

	/// <summary>
	/// Captured once in Awake; these are the Normal preset and the base that LateUpdate's height
	/// adjustments start from.
	/// </summary>
	protected Vector3 originalCamSource;
	protected Vector3 originalCamTarget;

  protected Ocean ocean;


	protected Vector3 cameraSourceOffsetTo;
	protected Vector3 cameraSourceOffsetStartInterp;
	/// <summary>
	/// Holds the TotalTime when the source interpolation started; -1 means no interpolation is
	/// running.
	/// </summary>
	protected float smoothSourceOffsetTimer = -1;
	protected float smoothSourceOffsetInterpolationTime;


	protected Vector3 cameraTargetOffsetTo;
	protected Vector3 cameraTargetOffsetStartInterp;
	protected float smoothTargetOffsetTimer = -1;
  protected float smoothTargetOffsetInterpolationTime;
  
	/// <summary>
	/// Shared by the source and target interpolations; SwitchCameraData always passes the same
	/// value to both setters.
	/// </summary>
	protected bool smoothCameraInterp = false;
	

	protected CameraData currentCameraData;
	protected float lastCamChangeTime = -1;
	/// <summary>
	/// TotalTime of the last ramp jump, or -1 when none; Update uses it to step through the ramp
	/// presets, and OnLand clears it.
	/// </summary>
	protected float lastRampJumpTime = -1;
  /// <summary>
  /// Extra source height added after jumps, clamped to 0..2.
  /// </summary>
  protected float JumpVerticalOffset = 0;

  public enum CamStates { follow, top, endCamera, startCamera, startCameraTwo }
  protected CameraInterpolator cameraInterpolator;
	
	
  /// <summary>
  /// Needs scene objects named "Main Camera" and "Ocean"; the original offsets are read here before
  /// any preset changes them.
  /// </summary>
  void Awake()
  {
    followCamera = GameObject.Find("Main Camera").GetComponent<FollowVehicleClassic>();
    ocean = GameObject.Find("Ocean").GetComponent<Ocean>();
    buoyancy = playerRef.GetComponent<Buoyancy>();
    playerCtrl = playerRef.GetComponent<PlayerController>();
    originalCamSource = followCamera.sourceOffset;
    originalCamTarget = followCamera.targetOffset;    
    camFsm = gameObject.GetComponent<FiniteStateMachine>();
    cameraInterpolator = gameObject.GetComponent<CameraInterpolator>();
  }

  void LateUpdate()
  {
		float deltaTime = Time.deltaTime;
    float y = playerRef.transform.position.y;

    if (TimeManager.Instance.MasterSource.IsPaused)
    {
      return;
    }

    HandleCameraSmoothing();
	  
    // At height 7 or below in Normal/EndJump, height-based framing applies; other states only
    // relax the pivot.
    if ((currentCameraData == CameraData.Normal ||
      currentCameraData == CameraData.EndJump) && y <= 7)
    {      
	    // Player height above the water plus 1. Example: player y 3, water 1 gives diff 3; the
	    // goal is min(3*0.52, 3) = 1.56.
	    float diff = 1 + playerRef.transform.position.y - ocean.GetWaterHeightAtLocation(playerRef.transform.position.x, playerRef.transform.position.z);
      followCamera.pivotOffset = Vector3.zero;
      pivotOffsetTo = Mathf.MoveTowards(pivotOffsetTo, Mathf.Min(Mathf.Max(0, y) * 0.52f, diff), deltaTime * 3);                        
      // World up, converted into the player's local frame, is scaled by the drop, so the pivot
      // goes straight down even when the jet ski tilts.
      followCamera.pivotOffset -= (pivotOffsetTo * playerRef.transform.InverseTransformDirection(Vector3.up));

      // These writes come after HandleCameraSmoothing, so in these states they replace the
      // interpolated y and z; only x keeps the preset value. With a drop of 1.56, z moves by
      // -0.546 and y by -0.312.
      followCamera.sourceOffset.z = originalCamSource.z - pivotOffsetTo * 0.35f;
      followCamera.sourceOffset.y = originalCamSource.y - pivotOffsetTo * 0.2f;
      // While lastJumpTime is positive, the offset climbs at 0.5 per second, reaching 2 after 4 s;
      // otherwise it falls at 2 per second.
      if (playerCtrl.lastJumpTime > 0)
      {
        JumpVerticalOffset = JumpVerticalOffset + deltaTime * 0.5f;
      }
      else
      {
        JumpVerticalOffset -= deltaTime * 2;
      }      
      JumpVerticalOffset = Mathf.Clamp(JumpVerticalOffset, 0, 2);
      followCamera.sourceOffset.y += JumpVerticalOffset;
    }
    else
    {
      if (currentCameraData == CameraData.Normal ||
        currentCameraData == CameraData.EndJump)
      {
        // Leaving the height band switches to EndRamp; from then on, the else branch below eases
        // the pivot back to zero at 4 units per second.
        SwitchCameraData(CameraData.EndRamp, -1, false, false);
      }
      else
      {
        followCamera.pivotOffset = Vector3.MoveTowards(followCamera.pivotOffset, Vector3.zero, deltaTime * 4);
      }
    }    
  }


  void Update()
  {
    float totalTime = TimeManager.Instance.MasterSource.TotalTime;
    // After a ramp jump, MidRamp runs from 0.5 s to 0.9 s and EndRamp after that. Repeat calls
    // each frame return early because the state is already set.
    if (lastRampJumpTime > 0)
    {
      if (totalTime - lastRampJumpTime > 0.5f)
      {
        if (totalTime - lastRampJumpTime > 0.9f)
        {
          SwitchCameraData(CameraData.EndRamp, 1, false, true);
        }
        else
       {
         SwitchCameraData(CameraData.MidRamp, 0.9f, false, true);
       }
       
      }
    }
  }

	private void OnRampStart(GameObject gameObject)
	{
		SwitchCameraData(CameraData.OnRamp, -1, false, true);
	}

	private void OnRampJump(GameObject gameObject)
	{
    lastRampJumpTime = TimeManager.Instance.MasterSource.TotalTime;
		SwitchCameraData(CameraData.StartJump, -1, false, true);
	}

  private void OnSmallJump()
  {
    SwitchCameraData(CameraData.EndJump, 0.5f, false, false);
  }

	/// <summary>
	/// Only the player's own landing resets the ramp timer and returns to Normal.
	/// </summary>
	private void OnLand(GameObject gameObject)
	{
    if (gameObject.GetInstanceID() != playerRef.GetInstanceID())
      return;
    
    lastRampJumpTime = -1;
		SwitchCameraData(CameraData.Normal, 0.25f, false, false);
	}

	private void OnStartCam()
	{	
		// With changeImmediately true, the 2.5 s time is not used; the offsets are written at
		// once.
		SwitchCameraData(CameraData.EndRamp, 2.5f, true, false);
	}

  private void OnFinishCamera()
  {
    SwitchCameraData(CameraData.Finish, 1.5f, false, true);
  }

  private void OnTopCamera()
  {
    camFsm.State = (int) CamStates.top;
  }

  private void OnFollowCamera()
  {
    camFsm.State = (int)CamStates.follow;
    // Immediate, so Normal's offsets are applied now even if the current state is Finish.
    SwitchCameraData(CameraData.Normal, 1, true, false);
  }

  private void OnEndCamera()
  {
    camFsm.State = (int)CamStates.endCamera;
  }

  private void OnStartCamera()
  {
    if (camFsm.State != camFsm.startState)
    {
      camFsm.State = camFsm.startState;
    } 
  }

  private void OnLevelStarted()
  {
    
  }  


	/// <summary>
	/// The pose is read before the FSM state changes, so the interpolator blends from the camera's
	/// pose before the switch.
	/// </summary>
	public void StartInterpolation(CamStates camState, float interTime)
  {
    Vector3 oldPosition = gameObject.transform.position;
    Quaternion oldRotation = gameObject.transform.rotation;

    camFsm.State = (int) camState;
    Debug.Log("STATE IS***********" + camFsm.State);
    cameraInterpolator.StartInterpolation(oldPosition,oldRotation,  interTime);
  }

	private void HandleCameraSmoothing()
	{
		float totalTime = TimeManager.Instance.MasterSource.TotalTime;
		float deltaTime = Time.deltaTime;
    // In smooth mode, Lerp uses deltaTime times the stored time, so a larger value approaches
    // faster, and the timer is never reset, so the pull continues until the next switch. In linear
    // mode the offset is interpolated by elapsed/duration. Example: start y 3, goal 3.5, duration
    // 1, 0.25 s elapsed gives 3.125.
    if (smoothSourceOffsetTimer > -1)
    {
      if (smoothCameraInterp == true)
      {
		    followCamera.sourceOffset = Vector3.Lerp(followCamera.sourceOffset, cameraSourceOffsetTo, deltaTime * this.smoothSourceOffsetInterpolationTime);				   
      }
      else
      {
				if (totalTime - smoothSourceOffsetTimer < this.smoothSourceOffsetInterpolationTime)	
				{
					float timeRatio = (totalTime - smoothSourceOffsetTimer)/smoothSourceOffsetInterpolationTime;
					followCamera.sourceOffset =  cameraSourceOffsetStartInterp + (cameraSourceOffsetTo - cameraSourceOffsetStartInterp)*timeRatio;
				}
				else
				{
					followCamera.sourceOffset = cameraSourceOffsetTo;				
					smoothSourceOffsetTimer = -1;
				}
      }
    }

    if (smoothTargetOffsetTimer > -1)
    {
      if (smoothCameraInterp == true)
      {
        followCamera.targetOffset = Vector3.Lerp(followCamera.targetOffset, cameraTargetOffsetTo, deltaTime * smoothTargetOffsetInterpolationTime);
      }
      else
      {
        if (totalTime - smoothTargetOffsetTimer < this.smoothTargetOffsetInterpolationTime)
				{
          float timeRatio = (totalTime - smoothTargetOffsetTimer)/smoothTargetOffsetInterpolationTime;
					followCamera.targetOffset =  cameraTargetOffsetStartInterp + (cameraTargetOffsetTo - cameraTargetOffsetStartInterp)*timeRatio;
				}
				else
				{
					followCamera.targetOffset = cameraTargetOffsetTo;					
					smoothTargetOffsetTimer = -1;
				}
      }
    
    }        
  }


	private void ResetRace()
	{
    currentCameraData = CameraData.Landing;
  }

	
	private void SwitchCameraData(CameraData cameraDataTo, float _interpolationTime = -1, bool changeImmediately = false, bool _isSmooth = false)
	{
		// Skips a switch to the current preset. While in Finish, only immediate switches, or
		// ResetRace, can move the camera away.
		if ((cameraDataTo == currentCameraData || currentCameraData == CameraData.Finish) && changeImmediately == false)		
			return;

		DALTETECVector3 sourceOffset = DALTETECVector3.zero;
		DALTETECVector3 targetOffset = DALTETECVector3.zero;	
		// Default used if no case matches; a positive _interpolationTime overrides the preset
		// time, while -1 keeps it.
		float interpolationTime = 1;
		
		currentCameraData = cameraDataTo;	
		lastCamChangeTime = TimeManager.Instance.MasterSource.TotalTime;
		
		switch(currentCameraData)
		{
			case CameraData.Normal:				
				sourceOffset = originalCamSource;	
				targetOffset = originalCamTarget;
				interpolationTime = 1;				
				break;

			case CameraData.OnRamp:				
				sourceOffset = new DALTETECVector3(0,3,-3.2f);
				targetOffset = new Vector3(0,-0.5f,8);				
				interpolationTime = 0.6f;				
				break;

			case CameraData.MidRamp:		
        sourceOffset = new DALTETECVector3(0, 1.5f, -3.2f);
				targetOffset = new Vector3(0,-1.5f,8.5f);
				interpolationTime = 1;
				break;		
			
			case CameraData.EndRamp:
        sourceOffset = new DALTETECVector3(0, 3.5f, -3);
				targetOffset = new Vector3(0,-4,8.5f);
				interpolationTime = 1;				
				break;
				
			case CameraData.StartJump:
				sourceOffset = new DALTETECVector3(0,-0.4f,-3.3f);				
				targetOffset = new Vector3(0,-0.5f,8);
				interpolationTime = 2.7f;
				break;

      case CameraData.EndJump:
        sourceOffset = new Vector3(0,2.12f,-2.75f);
				targetOffset = new Vector3(0,-1.1f,8.5f);
				interpolationTime = 1;				
				break;

      case CameraData.Finish:
        sourceOffset = new DALTETECVector3(2.75f, 1.5f, 2.5f);
				targetOffset = new Vector3(0, 0.5f, 0);				
				interpolationTime = 1;				
				break;
    }
		
		if (_interpolationTime > 0)
			interpolationTime = _interpolationTime;

		if (changeImmediately == false)
    {
      SetCameraSourceOffsetInterpolation(sourceOffset, interpolationTime, _isSmooth);
      SetCameraTargetOffsetInterpolation(targetOffset, interpolationTime, _isSmooth);
    }
    else
    {
      // Immediate changes stop any running interpolation, so HandleCameraSmoothing leaves the
      // offsets where they are set here.
      followCamera.sourceOffset = sourceOffset;
      followCamera.targetOffset = targetOffset;
      smoothSourceOffsetTimer = -1;
      smoothTargetOffsetTimer = -1;
    }
	}	
	
	private void SetCameraSourceOffsetInterpolation(DALTETECVector3 _cameraSourceOffsetTo, float _interpolationTime, bool _isSmooth)
	{
		cameraSourceOffsetTo = _cameraSourceOffsetTo;
		// Starting from the live offset means a switch during an interpolation continues from the
		// current position instead of jumping.
		cameraSourceOffsetStartInterp = followCamera.sourceOffset;
		smoothSourceOffsetInterpolationTime = _interpolationTime;
		smoothSourceOffsetTimer = TimeManager.Instance.MasterSource.TotalTime;
		smoothCameraInterp = _isSmooth;
  }

	private void SetCameraTargetOffsetInterpolation(DALTETECVector3 _cameraTargetOffsetTo, float _interpolationTime, bool _isSmooth)
  {
   
    cameraTargetOffsetTo = _cameraTargetOffsetTo;
		cameraTargetOffsetStartInterp = followCamera.targetOffset;
		smoothTargetOffsetInterpolationTime = _interpolationTime;
		smoothTargetOffsetTimer = TimeManager.Instance.MasterSource.TotalTime;
    smoothCameraInterp = _isSmooth;
  }
	
}
