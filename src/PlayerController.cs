/*
 * Drives one jet ski, whether human or AI. Awake gathers sibling components and scene objects
 * found by name and tag, and Start registers the vehicle with RacingManager and VehiclesManager.
 * Each FixedUpdate aligns the ski on ramps and samples the ocean height to get waterDistance. It
 * then updates slide speed, wake particles and jump state, and checks several timestamp timers
 * read from TimeManager's master clock, where -1 means idle. Most events arrive through
 * SendMessage, and the class sends messages such as SetAIEnabled, StartTurbo and EndTurbo back to
 * its own GameObject. A death schedules a resurrection 1.4 s later, followed by a 3 s blinking
 * invulnerability.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerController : MonoBehaviour {
	
	//--- COMPONENTS ---
	protected PlayerAnimations playerAnim;
	protected VehiclePhysicsSimple vehiclePhysics;
	protected JetSkiGameManager jetSkiGameManager;
	protected VehicleAIBase vehicleAIBase;
	protected VehicleTrackData vehicleTrackData;
	protected VehicleTrackData humanVehicleTrackData;
	protected VehicleRaceData vehicleRaceData;
	protected ResetToTrack resetToTrack;
	/// <summary>
	/// This vehicle's TrackPosition minus the human's, recomputed every FixedUpdate.
	/// </summary>
	protected float deltaTrackPos;
	
	/// <summary>
	/// Sideways speed: the component of velocity along transform.right, so it is positive when
	/// sliding to the right.
	/// </summary>
	protected float slideSpeed;
	
	protected Buoyancy buoyancy;
	
	protected Ocean ocean;
	
	protected FollowVehicleClassic followCamera;
	protected JetSkiCameraManager cameraManager;
	
	protected JetSkiPlayerSounds playerSounds;
	
	protected JetSkiInterface jetSkiInterface;
	
	protected JetSkiSoundsManager jetSkiSoundsManager;
	
	
	
	
	protected KeyboardInputs keyboardInputs;
	
	protected AirThrottle airThrottle;
	
	
	protected float pivotOffsetTo = 0f;
	protected float waterHeight; // the height of the water surface at the jetski position
	protected bool isJumping = false; // is the jetski jumping?
	protected float distFromWater; // how much is the jetski off the water in the up direction
	public float waterDistance = 0f; // how much is the jetski off the water in the up direction
	/// <summary>
	/// Highest waterDistance reached during the current jump. It is passed to PlayLanding on
	/// touchdown and then reset to 0.
	/// </summary>
	protected float maxWaterDistance = 0f;
	protected bool onRamp = false;
	
	
	protected bool isHuman = false;
	
	
	protected Renderer bodyRenderer;
	protected Renderer helmetRenderer;
	protected Renderer jetSkiRenderer;
	/// <summary>
	/// Set between OnBranchTriggerEnter and OnBranchTriggerExit; a pending branchTo is applied only
	/// while this is true.
	/// </summary>
	protected bool CanChangeBranch = false;
	protected Vector3 prevVelocity;
	protected bool isDead = false;
	protected Transform playerRoot;
	protected Vector3 startPosition;
	protected Quaternion startRotation;
	protected Vector3 startScale;
	/// <summary>
	/// Set by a mine death so that Resurrect revives the ski in place instead of calling
	/// ResetToTrack.
	/// </summary>
	protected bool deadByMine = false;
	//--- PARTICLES ---
	public ParticleSystem waterTrailL;
	public ParticleSystem waterTrailR;
	public ParticleSystem waterFireL;
	public ParticleSystem waterFireR;
	public ParticleSystem deathSplash;
	public ParticleSystem turboFlame;
	public ParticleSystem turboSparks;
	
	//--- TIMERS ---
	protected float lastSplashTime = -1; // last time a splash happened		
	public float lastJumpTime = -1f; // last time a jump happened		
	protected bool particlesActive = true; // are the particles active		
	
	protected float lastRampTime = -1f; // when did we contact the ramp		
	protected float lastRampJumpTime = -1f; // when did we start the jump from the ramp		
	
	/// <summary>
	/// While blinkStartTime is not negative the ski blinks, and IsInvul reports true once it is
	/// above 0.
	/// </summary>
	protected float nextBlinkTime = -1f;
	protected float blinkStartTime = -1f;
	protected float invulTotalTime = 3f;
	
	/// <summary>
	/// Pending branch mask chosen by ChangeBranches. -1 means none, and FixedUpdate applies only
	/// values above 0.
	/// </summary>
	protected int branchTo = -1;
	protected float deadTime = -1f;
	protected float bonusTurboStartTime = -1f;
	/// <summary>
	/// The two stages of the post-finish sequence, each an absolute master-clock time or -1.
	/// </summary>
	protected float goToRewardTime = -1f;
	protected float goToRewardTimeTwo = -1f;
	protected float lastCollisionTime = -1f;
	
	/// <summary>
	/// Surface normal of the ramp, taken from OnRampCollision and used by the ramp alignment in
	/// FixedUpdate.
	/// </summary>
	protected Vector3 rampNormal = Vector3.up;
	#region DEBUGMENU

	void OnGUI()
	{
	}
	#endregion
	
	#region PROPERTIES
	public float NormalizedSlideSpeed{
		// Maps sideways speed to -1..1 with 15 as full scale, so 7.5 gives 0.5 and 30 clamps to 1.
		get {return Mathf.Clamp(slideSpeed/15f,-1f,1f);}
	}
	
	//--- IS HUMAN PLAYER ---
	public bool IsHumanPlayer{
		get {return isHuman;}
	}
	
	public bool IsAIEnabled{
		get{return vehicleAIBase.enabled;}
	}
	
	public bool IsDead{
		get {return isDead;}	
	}
	//--- VELOCITY ---
	public Vector3 Velocity {
		get {return vehiclePhysics.Velocity;}
	}
	public int Lap {
		get {return vehicleRaceData.Lap;}	
	}
	public float MaxWaterDistance{
		get {return maxWaterDistance;}	
	}
	public bool IsInvul{
		get {return (blinkStartTime > 0f);}	
	}
	
	public float DeltaTrackPos{
		get {return deltaTrackPos;}	
	}
	
	public bool IsOnRamp {
		get {return onRamp;}	
	}
	#endregion
	
	#region UPDATE
	
	/// <summary>
	/// Requires a GameObject named "Ocean", objects tagged MainCamera, GameManagers and Interface,
	/// and the fixed child bone paths below; a missing one throws here.
	/// </summary>
	void Awake () {
		playerAnim = gameObject.GetComponent<PlayerAnimations>();
		vehiclePhysics = gameObject.GetComponent<VehiclePhysicsSimple>();
		buoyancy = gameObject.GetComponent<Buoyancy>();
		resetToTrack = gameObject.GetComponent<ResetToTrack>();
		playerSounds = gameObject.GetComponent<JetSkiPlayerSounds>();
		vehicleRaceData = gameObject.GetComponent<VehicleRaceData>();
		ocean = GameObject.Find("Ocean").GetComponent<Ocean>();
		followCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<FollowVehicleClassic>();
		cameraManager = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<JetSkiCameraManager>();
		jetSkiGameManager = GameObject.FindGameObjectWithTag("GameManagers").GetComponent<JetSkiGameManager>();
		jetSkiSoundsManager = GameObject.FindGameObjectWithTag("GameManagers").GetComponent<JetSkiSoundsManager>();
		jetSkiInterface = GameObject.FindGameObjectWithTag("Interface").GetComponent<JetSkiInterface>();
		vehicleAIBase = gameObject.GetComponent<VehicleAIBase>();
		vehicleTrackData = gameObject.GetComponent<VehicleTrackData>();
		bodyRenderer = transform.Find("Root/player/char/ROOT").GetComponent<SkinnedMeshRenderer>();
		helmetRenderer = transform.Find("Root/player/char/ROOT/pelvis/spine1/spine2/spine3/neck/head/helmet").GetComponent<MeshRenderer>();
		jetSkiRenderer = transform.Find("Root/player/sky_jet/boat").GetComponent<MeshRenderer>();
		playerRoot = transform.Find("Root");
			
		// The tag alone decides whether this is the human player. Only the human fetches keyboard
		// and air-throttle inputs, so for AI keyboardInputs stays null.
		isHuman = tag == "Player";
		
		if(isHuman){
			keyboardInputs = gameObject.GetComponent<KeyboardInputs>();
			airThrottle = gameObject.GetComponent<AirThrottle>();
			DisableAirThrottle();
			// The human's AI sensor starts at radius 1. OnResetScale and the mine-field handlers
			// later overwrite it.
			vehicleAIBase.sensor.GetComponent<SphereCollider>().radius = 1f;
		}
		
		
		// Stored so that ResetRace can put the ski back on the starting grid.
		startPosition = transform.position;
		startRotation = transform.rotation;
		startScale = playerRoot.transform.localScale;
	}
	
	
	void Start () {
		RacingManager.Instance.vehicles.Add(this.gameObject.GetComponent<VehicleRaceData>());
		VehiclesManager.Instance.AddVehicle(gameObject);
		gameObject.SendMessage("ResetPhysics", SendMessageOptions.DontRequireReceiver);
		Debug.Log("PLAYER CONTROLLER START");
		// Every vehicle looks up the human by the GameObject name "Player", not by tag, to compute
		// deltaTrackPos.
		humanVehicleTrackData = GameObject.Find("Player").GetComponent<VehicleTrackData>();
		
		SetupBranches();
	}
	
	void FixedUpdate(){
		
		if(onRamp){
			
			// For a unit rampNormal, (n×t)×n equals t minus its component along n, so this is the
			// track tangent projected onto the ramp plane.
			Vector3 projectedNormal = Vector3.Cross(Vector3.Cross(rampNormal,vehicleTrackData.TokenTangent),rampNormal);
			
			Quaternion rot = Quaternion.FromToRotation(rigidbody.rotation * Vector3.forward,projectedNormal.normalized);
			
			DALTETEC.Math.DALTETECMatrix4x4 rotToWorld = DALTETEC.Math.DALTETECMatrix4x4.TRS(rigidbody.position,rigidbody.rotation,DALTETEC.Math.DALTETECVector3.one);
			DALTETEC.Math.DALTETECMatrix4x4 rotToLocal = rotToWorld.inverseFast;
			
			// The diagonal inertia tensor is combined with the body's local-to-world matrix and
			// its inverse, so that MultiplyVector can apply it to world-space axes.
			DALTETEC.Math.DALTETECMatrix4x4 inertiaTensor = new DALTETEC.Math.DALTETECMatrix4x4(rigidbody.inertiaTensor.x,0f,0f,0f,
				                                                            0f,rigidbody.inertiaTensor.y,0f,0f,
				                                                            0f,0f,rigidbody.inertiaTensor.z,0f,
				                                                            0f,0f,0f,1f);
			
			
			inertiaTensor.Prepend(rotToLocal);
			inertiaTensor.Append(rotToWorld);
			
			
			float correctionAngle;
			Vector3 correctionAxis;
			
			rot.ToAngleAxis(out correctionAngle, out correctionAxis);
			correctionAxis.Normalize();

		
			// A spring-damper torque. The spring acts only when the misalignment exceeds 15
			// degrees: 30° gives 30·Deg2Rad·40 ≈ 20.9 along the axis, while 10° gives none. The
			// damping of 5 times the angular velocity always applies.
			rigidbody.AddTorque(
				inertiaTensor.MultiplyVector(correctionAxis) *
				(correctionAngle > 15? correctionAngle : 0) *
				Mathf.Deg2Rad *
				40f -
				inertiaTensor.MultiplyVector(rigidbody.angularVelocity)*5f,
				ForceMode.Acceleration
			);
			
		}
		
		// All timers in this class use this master clock, not Time.time.
		float realTime = TimeManager.Instance.MasterSource.TotalTime;
		//--- WATER ---
		waterHeight = ocean.GetWaterHeightAtLocation(transform.position.x,transform.position.z);
		// Positive when the ski is above the local wave surface.
		waterDistance = transform.position.y - waterHeight;
		
		UpdateSlideSpeed();
		UpdateWaterWake();
		UpdateJumping();
		
		// A bonus turbo ends on its own 1.9 s after OnBonusTurbo, the same length as its camera
		// shake.
		if(bonusTurboStartTime > 0f && realTime - bonusTurboStartTime > 1.9f){
			OnEndBonusTurbo();
		}
		
		if(lastCollisionTime > 0f && realTime - lastCollisionTime > 0.1f){
			lastCollisionTime = -1f;
		}
		
		if(blinkStartTime >= 0f){
			UpdateBlinking();
		}
		
		deltaTrackPos = vehicleTrackData.TrackPosition - humanVehicleTrackData.TrackPosition;
		// Masks of 0 or below, including the human's -1, are never applied from here.
		if(branchTo > 0){
			if(CanChangeBranch){
				Debug.Log("change breanch from" + vehicleTrackData.branchesMask + "to" + branchTo);
				vehicleTrackData.branchesMask = branchTo;
				branchTo = -1;
			}
		}


		// Resurrection follows 1.4 s after Die.
		if(deadTime > 0f && realTime - deadTime > 1.4f){
			Resurrect();
		}
		
		// Stage one runs 2.45 s after the finish: end camera, splash and drops. It schedules stage
		// two 2 s later, which opens the reward screen and sends ResetRace to every vehicle, about
		// 4.45 s after finishing.
		if(goToRewardTime > 0f && realTime > goToRewardTime){
			goToRewardTime = -1f;
			goToRewardTimeTwo = realTime + 2f;
			cameraManager.StartInterpolation(JetSkiCameraManager.CamStates.endCamera,8.5f);
			jetSkiGameManager.AddFinalSplash(transform.position);
			jetSkiInterface.CreateDrops(15,20);
		}
		
		if(goToRewardTimeTwo > 0f && realTime > goToRewardTimeTwo){
			goToRewardTimeTwo = -1f;
			jetSkiInterface.SendMessage("GoToReward");
			RacingManager.Instance.SendMessageToVehicles("ResetRace");
		}
		
		prevVelocity = rigidbody.velocity;
	}
	
	void OnDestroy(){
		// Both singletons are null-checked, so teardown order doesn't matter.
		if(RacingManager.Instance != null){
			RacingManager.Instance.vehicles.Remove(this.gameObject.GetComponent<VehicleRaceData>());
		}
		if(VehiclesManager.Instance != null){
			VehiclesManager.Instance.RemoveVehicle(gameObject);
		}
	}

	/// <summary>
	/// Called on every vehicle through SendMessageToVehicles. It clears pending timers and branches
	/// and leaves the body kinematic until Unfreeze is called.
	/// </summary>
	void ResetRace(){
		transform.position = startPosition;
		transform.rotation = startRotation;
		playerRoot.transform.localScale = new Vector3(startScale.x,startScale.y,startScale.z);
		
		// Resurrect clears isKinematic, so Freeze must run after it for the vehicle to stay
		// frozen.
		if(isDead)
		{
			Resurrect();
		}
		gameObject.SendMessage("SetAIEnabled",true);
		goToRewardTime = -1f;
		goToRewardTimeTwo = -1f;
		branchTo = -1;
		Freeze();
		SetupBranches();
		if(bonusTurboStartTime > 0f) {
			OnEndBonusTurbo();
		}
	}
	void Freeze(){
		rigidbody.isKinematic = true;
	}
	
	void Unfreeze() {
		rigidbody.isKinematic = false;
	}
	
	/// <summary>
	/// The explosion is added even when already dead, but the rest runs only once per death.
	/// Velocity is cut to 60% unless the body is kinematic, as it is after a Killer collision.
	/// </summary>
	void Die(bool _addExplosion){
		if(_addExplosion){
			jetSkiGameManager.AddExplosion(transform.position + Vector3.up*1.2f);
		}
		if(isDead) return;
		
		playerAnim.Die();
		isDead = true;
		deadTime = TimeManager.Instance.MasterSource.TotalTime;
		gameObject.SendMessage("DisableInputs");
		if(!rigidbody.isKinematic){
			rigidbody.velocity = rigidbody.velocity*0.6f;
			rigidbody.angularVelocity = rigidbody.angularVelocity*0.6f;
		}
		deathSplash.Play();
	}

	/// <summary>
	/// Non-mine deaths respawn through ResetToTrack, while mine deaths revive in place. Either way
	/// the ski faces the track tangent, AI is re-enabled only for non-humans, and blinking grants 3
	/// s during which OnMineExplosion is ignored.
	/// </summary>
	void Resurrect() {
		rigidbody.isKinematic = false;
		StartBlinking();
		if(!deadByMine){
			resetToTrack.ResetVehicle();
		}

		transform.rotation = Quaternion.LookRotation(vehicleTrackData.TokenTangent);
		deadByMine = false;
		gameObject.SendMessage("SetAIEnabled",!IsHumanPlayer);
		DisableAirThrottle();
		deadTime = -1f;
		isDead = false;
		playerAnim.Idle();
	}
	/// <summary>
	/// The human gets mask -1. On level_1 every AI takes mask 4; elsewhere Random.Range(0,2)
	/// returns 0 or 1, so each AI picks 4 or 1 with equal odds.
	/// </summary>
	void SetupBranches() {
		if(isHuman){
			vehicleTrackData.branchesMask = -1;
			return;
		}
		switch(Application.loadedLevelName){
		case "level_1":
			vehicleTrackData.branchesMask = 4;
			break;
       default:
			
			if(Random.Range(0,2) == 0){
				vehicleTrackData.branchesMask = 4;
			} else {
				vehicleTrackData.branchesMask = 1;
			}
			
			break;
		}
	}
	/// <summary>
	/// Zeroes vertical velocity and rotation about the vertical axis, leaving the other components
	/// intact.
	/// </summary>
	void VerticalLock() {
		rigidbody.velocity = new Vector3(rigidbody.velocity.x,0f,rigidbody.velocity.z);
		rigidbody.angularVelocity = new Vector3(rigidbody.angularVelocity.x,0f,rigidbody.angularVelocity.z);
		
		Debug.Log("VERTICAL LOCK");
			
	}
	
	/// <summary>
	/// Only colliders whose parent or grandparent is named like an animated root count. The
	/// DestructibleObject is looked for on the grandparent, then the great-grandparent, and a
	/// Killer lifts the ski 1.5 units, freezes it and kills it with an explosion.
	/// </summary>
	void OnCollisionEnter(Collision collision){
		Transform tr = collision.collider.transform.parent;
		if(tr == null) {
			return;
		}
		string parentName = string.Empty;
		bool hasParent = false;
		if(tr.parent != null) {
			parentName = tr.parent.name;
			hasParent = true;
		}
		if(tr.name.Contains("Anim_root") || tr.name.Contains("anim_") || parentName.Contains("Anim_root")){
				
			DestructibleObject dobject = tr.parent.gameObject.GetComponent<DestructibleObject>();
			if(null == dobject && hasParent){
				dobject = tr.parent.parent.gameObject.GetComponent<DestructibleObject>();
			}
			
			if(dobject != null && dobject.Killer){
				transform.position = new Vector3(transform.position.x,transform.position.y + 1.5f,transform.position.z);
				rigidbody.isKinematic = true;
				Die(true);
			}
			
		} 
		
	}
	
	void OnRampCollision(Collision collision) {
		foreach(ContactPoint point in collision.contacts){
			
			// Takes the first contact whose normal points mostly downward (y below -0.7, within
			// about 45° of straight down) and flips it to get the ramp's upward normal.
			if(point.normal.y < -0.7f){
				rampNormal = -point.normal;
				break;
			}
		}
		
	}
	
	//--- ON RAMP ---
	void OnRampTrigger(){
		// Sets onRamp, which turns on the alignment torque and stops UpdateJumping from starting
		// or ending a jump. For the human racing, AI steers up the ramp, turbo effects play and
		// the camera shakes progressively for 1.6 s.
		gameObject.SendMessage("StartTurbo");
		onRamp = true;
		
		if(IsHumanPlayer && !vehicleRaceData.RaceEnded) {
			cameraManager.SendMessage("OnRampStart",gameObject);
			gameObject.SendMessage("SetAIEnabled",true);
			turboFlame.Play();
			turboSparks.Play();
			followCamera.StartNoise(TimeManager.Instance.MasterSource.TotalTime,1.6f,1.9f,true);
		}
	}
	//--- ON RAMP EXIT ---
	void OnRampTriggerExit(){
		// EnableAirThrottle returns early while vehicleAIBase is enabled, so it comes after
		// SetAIEnabled(false). Clearing bonusTurboStartTime stops FixedUpdate from ending the
		// turbo a second time.
		if(IsHumanPlayer && !vehicleRaceData.RaceEnded) {
			cameraManager.SendMessage("OnRampJump",gameObject);
			gameObject.SendMessage("SetAIEnabled",false);
			EnableAirThrottle();
			turboFlame.Stop();
			turboSparks.Stop();
			bonusTurboStartTime = -1;
		}
		// Forces the airborne state, so the next frame below 0.6 counts as a landing.
		isJumping = true;		
		onRamp = false;
		gameObject.SendMessage("EndTurbo");
		gameObject.SendMessage("StartBigJump");
	}

	void OnBonusTurbo(){
		gameObject.SendMessage("StartTurbo");
		turboFlame.Play();
		turboSparks.Play();
		
		float realTime = TimeManager.Instance.MasterSource.TotalTime;
		followCamera.StartNoise(realTime,1.9f,1.9f,true);
		bonusTurboStartTime = realTime;
	}
	
	void OnEndBonusTurbo(){
		gameObject.SendMessage("EndTurbo");
		turboFlame.Stop();
		turboSparks.Stop();
		bonusTurboStartTime = -1f;
	}
	
	/// <summary>
	/// Only the human has keyboardInputs, so AI vehicles always return here. The swap also skips
	/// after the race ends or while AI is enabled.
	/// </summary>
	void EnableAirThrottle(){
		if(keyboardInputs == null || vehicleRaceData.RaceEnded){
			return;
		}
		
		if(vehicleAIBase.enabled){
			return;
		}
		
		keyboardInputs.enabled = false;
		airThrottle.enabled = true;
		Debug.Log("ENABLED AIR");
	}
	
	void DisableAirThrottle(){
		if(keyboardInputs == null || vehicleRaceData.RaceEnded || isDead){
			return;
		}
		if(vehicleAIBase.enabled){
			return;
		}
		
		keyboardInputs.enabled = true;
		airThrottle.enabled = false;
	}
	/// <summary>
	/// The human ignores offers with more than one branch but takes a single forced branch. Others
	/// pick uniformly, since the integer Random.Range excludes its upper bound.
	/// </summary>
	void ChangeBranches(int[] branches){
		if(IsHumanPlayer && branches.Length > 1){
			return;
		}
		
		int index = Random.Range(0,branches.Length);
		branchTo = branches[index];
	}

	void OnGo() {
		if(isHuman){
			gameObject.SendMessage("SetAIEnabled",false);		
			GameObject.FindGameObjectWithTag("Fence").SetActiveRecursively(false);
		}
	}
	
	/// <summary>
	/// Scales only AI models, but resets the sensor radius to 20 for every vehicle, the human
	/// included.
	/// </summary>
	void OnResetScale(float scale) {
		if(!isHuman){
			playerRoot.transform.localScale = new Vector3(scale,scale,scale);
		}
		vehicleAIBase.sensor.GetComponent<SphereCollider>().radius = 20f;
	}
	
	void OnDestructionTrigger() {
	}
	
	void OnEnterMineField() {
		// The mine-field sensor radius is double the normal 20.
		vehicleAIBase.sensor.GetComponent<SphereCollider>().radius = 40f;
	}
		
	void OnExitMineField() {
		vehicleAIBase.sensor.GetComponent<SphereCollider>().radius = 20f;
	}
	
	void OnRaceLapChanged(VehicleRaceData vehicleRaceData){
		// The parameter shadows the field. A finishing Position below 4 plays the positive jingle,
		// and the reward sequence starts 2.45 s later.
		if(IsHumanPlayer && vehicleRaceData.RaceEnded){
			cameraManager.SendMessage("OnFinishCamera");
			gameObject.SendMessage("SetAIEnabled",true);
			
			if(vehicleRaceData.Position < 4){
				jetSkiSoundsManager.SendMessage("PlayPositiveJingle");
			} else {
				jetSkiSoundsManager.SendMessage("PlayNegativeJingle");
			}
			
			airThrottle.enabled = false;
			keyboardInputs.enabled = false;
			
			goToRewardTime = TimeManager.Instance.MasterSource.TotalTime + 2.45f;
		}
	}
	
	void OnMineExplosion(Mine mine) {
		// Mines are ignored during post-resurrection invulnerability. The human also gets a strong
		// non-progressive shake of intensity 4.25 for 0.4 s.
		if(IsInvul){
			return;
		}
		vehicleAIBase.sensor.RemoveObject(mine.gameObject);
		if(IsHumanPlayer){
			followCamera.StartNoise(TimeManager.Instance.MasterSource.TotalTime,0.4f,4.25f,false);
		}
		deadByMine = true;
		Die(false);
	}
	
	void OnBranchTriggerEnter() {
		CanChangeBranch = true;
	}
	
	void OnBranchTriggerExit() {
		CanChangeBranch = false;
	}
	
	void UpdateSlideSpeed()
	{
		slideSpeed = DALTETEC.Math.DALTETECVector3.Dot(transform.right,vehiclePhysics.Velocity);
	}
	
	//--- UPDATE WATER WAKES ---------------------------------------------------------------	
	void UpdateWaterWake(){
		
		// Trails run only in water with squared speed of at least 8 (about 2.83 units/s).
		// particlesActive keeps Play and Stop from repeating every frame.
		float sqrVelocity = vehiclePhysics.Velocity.sqrMagnitude;
		
		if(!buoyancy.isInWater || sqrVelocity < 8f){
			if(particlesActive){
				waterTrailL.Stop();
				waterTrailR.Stop();
				particlesActive = false;
			}
		} else {
			if(!particlesActive){
				waterTrailL.Play();
				waterTrailR.Play();								
				particlesActive = true;
			}
		}
		

		if(particlesActive){
			// Sliding shifts spray between sides: at slide +1 the left is 0.5 and the right 3.5,
			// and at 0 both are 2.
			waterFireL.startSize = 2f - NormalizedSlideSpeed*1.5f;
			waterFireR.startSize = 2f + NormalizedSlideSpeed*1.5f;
		}
		
	}
	
	//--- UPDATE JUMPING --------------------------------------------------------
	
	void UpdateJumping() {
		// Airborne starts above 0.6 units and ends below it, except on a ramp. A landing splash is
		// spawned at most once every 2.2 s.
		float realTime = TimeManager.Instance.MasterSource.TotalTime;
		// are we jumping?
		if(!isJumping){ // no
			if(waterDistance >= 0.6f && !onRamp){ // are we above the water?
				isJumping = true;
				lastJumpTime = realTime;
				if(isHuman){
					cameraManager.SendMessage("OnSmallJump");	
				}
			}
		} else { // yes we are in the air
			
			if(waterDistance > maxWaterDistance){
				maxWaterDistance = waterDistance;
			
			}
			
			if(waterDistance < 0.6f && !onRamp){ // we're back in the water
				isJumping = false;
				lastJumpTime = -1f;
				cameraManager.SendMessage("OnLand",gameObject);
				gameObject.SendMessage("OnLand");
				if(IsHumanPlayer){
					DisableAirThrottle();
				}
				playerSounds.PlayLanding(maxWaterDistance);
				if(lastSplashTime < 0){
					jetSkiGameManager.AddWaterSplash(transform.position,gameObject);
					lastSplashTime = TimeManager.Instance.MasterSource.TotalTime;
				} 
				lastRampTime = -1f;
				lastRampJumpTime = -1f;

				maxWaterDistance = 0f;
				
			}
			
		}
		// Above 8 units, unless rising faster than 0.2, a 1100 downforce pulls the ski back. It is
		// applied 0.05 along the velocity direction, so it also adds a small torque.
		if(waterDistance > 8f){
			if(rigidbody.velocity.y < 0.2f){
				
				rigidbody.AddForceAtPosition(Vector3.down*1100,transform.position + rigidbody.velocity.normalized*0.05f,ForceMode.Force);
			} 
		} 
		if(lastSplashTime > 0f && realTime > lastSplashTime + 2.2f){
			lastSplashTime = -1f;
		}
	}
	
	void StartBlinking(){
		// The first toggle comes 0.1 s after the start.
		nextBlinkTime = TimeManager.Instance.MasterSource.TotalTime + 0.1f;
		blinkStartTime = TimeManager.Instance.MasterSource.TotalTime;
	}
	
	/// <summary>
	/// Toggles all three renderers every 0.1 s. It stops only on a toggle that leaves them visible
	/// after invulTotalTime, so the ski never ends hidden.
	/// </summary>
	void UpdateBlinking() {
		float realTime = TimeManager.Instance.MasterSource.TotalTime;
		if(realTime >= nextBlinkTime){
			bodyRenderer.enabled = !bodyRenderer.enabled;
			helmetRenderer.enabled = !helmetRenderer.enabled;
			jetSkiRenderer.enabled = !jetSkiRenderer.enabled;
			nextBlinkTime = realTime + 0.1f;
			if(bodyRenderer.enabled && realTime - blinkStartTime > invulTotalTime){
				blinkStartTime = -1;
				nextBlinkTime = -1f;
			}
			
		}
		
	}
	#endregion
	
}
