/*
 * Drives the rider's legacy animations with a state machine. Start finds the Root/player Animation
 * and builds AnimationsFSM, Update advances it every frame, and public methods and message targets
 * such as StartBigJump and StartTurbo switch fsm.State. Idle and Land also steer a paused turn
 * clip by hand so the rider leans with the slide speed, and Land hands control back to Idle when
 * its clip ends. The fsm exists only after Start, so state changes and queries need Start to have
 * run.
 */
using UnityEngine;
using DALTETEC.Core.FSM;

[AddComponentMenu("JetSki/Player/PlayerAnimations")]	 
public class PlayerAnimations : MonoBehaviour 
{
	public enum State
	{
		Void = -1,
		Idle = 0,
		Jump = 1,
		Land = 2,
		RampCharge = 3,
		BigAir = 4,
		Hit = 5,
		Death = 6,
		Resurrection1 = 7,
		Brake = 8
	}

	/// <summary>
	/// Pairs each State with Enter, Exec and Exit handlers through AddState; the handlers share the
	/// tilt value and the Animation given to the constructor.
	/// </summary>
	protected class AnimationsFSM : DALTETEC.Core.FSM.Object<AnimationsFSM, State>
	{
		protected PlayerAnimations playerAnimComp;
		protected PlayerController playerCtrlComp;
		protected Animation playerAnim;
		protected float currentTilt = 0.0f;
		protected float stateEnterTime = 0.0f;
		protected bool actionTaken = false;
		
		public AnimationsFSM(PlayerAnimations _playerAnimComp, PlayerController _playerCtrlComp, Animation _playerAnim)
		{
			playerAnimComp = _playerAnimComp;
			playerCtrlComp = _playerCtrlComp;
			playerAnim = _playerAnim;
			
			// Idle on layer -1 with additive blending adds its motion on top of the layer 0 clips
			// instead of replacing them.
			playerAnim["idle"].layer = -1;
			playerAnim["idle"].speed = 1.0f;
			playerAnim["idle"].blendMode = AnimationBlendMode.Additive;
			
			playerAnim["turn"].layer = 0;
			// Speed 0 keeps turn from playing on its own; its pose comes only from the
			// normalizedTime written in OnIdleExec and OnLandExec.
			playerAnim["turn"].speed = 0.0f;
			
			playerAnim["rampCharge"].layer = 0;
			playerAnim["rampCharge"].speed = 1.0f;
			
			playerAnim["jump"].layer = 0;
			playerAnim["jump"].speed = 0.90f;
			
			playerAnim["land"].layer = 0;
			playerAnim["land"].speed = 1.0f;
			// Holds the last frame, so normalizedTime reaches 1 for OnLandExec.
			playerAnim["land"].wrapMode = WrapMode.ClampForever;
			
			playerAnim["death"].layer = 0;
			playerAnim["death"].speed = 1.0f;
			
			// Void gets no-op handlers so the machine can hold that state without running
			// anything.
			Function voidFunction = (AnimationsFSM a, float time) => {};
			AddState(State.Void, voidFunction, voidFunction, voidFunction);
			
			AddState(State.Idle, OnIdleEnter, OnIdleExec, OnIdleExit);
			AddState(State.Jump, OnJumpEnter, OnJumpExec, OnJumpExit);
			AddState(State.Land, OnLandEnter, OnLandExec, OnLandExit);
			AddState(State.Death, OnDeathEnter, OnDeathExec, OnDeathExit);
			AddState(State.RampCharge, OnRampChargeEnter, OnRampChargeExec, OnRampChargeExit);
			AddState(State.BigAir, OnBigAirEnter, OnBigAirExec, OnBigAirExit);
			AddState(State.Hit, OnHitEnter, OnHitExec, OnHitExit);
			
			// Set last, once every handler is registered, so entering Idle finds its handlers.
			State = State.Idle;
		}

		public Animation PlayerAnim { get { return playerAnim; } }
		
		//---------------------------------------------------------------- idle

		void OnIdleEnter(AnimationsFSM self, float time)
		{
			// Stops death first so that returning from Death to Idle does not leave that clip
			// playing under idle.
			playerAnim.Stop("death");
			playerAnim.CrossFade("idle");
			playerAnim.CrossFade("turn");
		}
		
		void OnIdleExec(AnimationsFSM self, float time)
		{
			// Example: a NormalizedSlideSpeed of 0.5 targets a tilt of -0.4.
			float targetTilt = -playerCtrlComp.NormalizedSlideSpeed * 0.8f;
			float deltaTime = TimeManager.Instance.MasterSource.DeltaTime;
			
			// Moves tilt toward the target by deltaTime times 6 of the gap: at 0.02 seconds that
			// is 12 percent, so a gap of 0.4 shrinks to 0.352.
			currentTilt += (targetTilt - currentTilt) * deltaTime * 6.0f;
			// Maps tilt from -1..1 onto clip time 0..1; a tilt of -0.4 poses the clip at 0.3.
			playerAnim["turn"].normalizedTime = currentTilt * 0.5f + 0.5f;
		}
		
		void OnIdleExit(AnimationsFSM self, float time)
		{

		}
		
		//----------------------------------------------------------------  jump

		void OnJumpEnter(AnimationsFSM self, float time)
		{
			playerAnim.CrossFade("jump", 0.2f);
			stateEnterTime = time;
			actionTaken = false;
		}
		
		void OnJumpExec(AnimationsFSM self, float time)
		{
		}

		void OnJumpExit(AnimationsFSM self, float time)
		{
			
		}
		
		//----------------------------------------------------------------  land

		void OnLandEnter(AnimationsFSM self, float time)
		{
			playerAnim.CrossFade("land");
		}
		
		void OnLandExec(AnimationsFSM self, float time)
		{
			// Unlike idle, landing leans with the full slide speed.
			float targetTilt = -playerCtrlComp.NormalizedSlideSpeed;
			float deltaTime = TimeManager.Instance.MasterSource.DeltaTime;
			
			currentTilt += (targetTilt - currentTilt) * deltaTime * 6.0f;
			playerAnim["turn"].normalizedTime = currentTilt * 0.5f + 0.5f;

			// Once the land clip reaches its end, the state switches back to Idle.
			if (playerAnim["land"].normalizedTime >= 1.0f) {
				playerAnimComp.Idle();
			}
		}
		
		void OnLandExit(AnimationsFSM self, float time)
		{
			
		}

		//---------------------------------------------------------------- death

		void OnDeathEnter(AnimationsFSM self, float time)
		{
			stateEnterTime = time;
			playerAnim.CrossFade("death", 0.2f);
		}
		
		void OnDeathExec(AnimationsFSM self, float time)
		{

		}
		
		
		void OnDeathExit(AnimationsFSM self, float time)
		{
			
		}

		//---------------------------------------------------------------- hit

		void OnHitEnter(AnimationsFSM self, float time)
		{
			playerAnim.CrossFade("groundHit");
		}
		
		void OnHitExec(AnimationsFSM self, float time)
		{
			
		}
		
		
		void OnHitExit(AnimationsFSM self, float time)
		{
			
		}
		
		//---------------------------------------------------------------- ramp charge

		void OnRampChargeEnter(AnimationsFSM self, float time)
		{
			playerAnim.CrossFade("rampCharge", 0.2f);
		}
		
		void OnRampChargeExec(AnimationsFSM self, float time)
		{

		}
		
		void OnRampChargeExit(AnimationsFSM self, float time)
		{
			
		}
		
		//---------------------------------------------------------------- big air

		void OnBigAirEnter(AnimationsFSM self, float time)
		{

		}
		
		void OnBigAirExec(AnimationsFSM self, float time)
		{

		}
		
		void OnBigAirExit(AnimationsFSM self, float time)
		{
			
		}
	}

	protected AnimationsFSM fsm;

	//-------------------------------------------------------------------  
	// Properties

	public State FSMState { get { return fsm.State; } }
	public bool IsJumping { get { return State.Jump == fsm.State; } }
	public bool IsLanding { get { return State.Land == fsm.State; } }
	public bool IsRampCharging { get { return State.RampCharge == fsm.State; } }

	/// <summary>
	/// Message target: FenceTriggerPlayer sends StartBigJump to the vehicle's object.
	/// </summary>
	void StartBigJump()
	{
		fsm.State = State.Jump;
	}
		
		
	public void OnLand()
	{
		// Landing is ignored while dead, so touching down cannot cut the death animation short.
		if (fsm.State != State.Death) {
			fsm.State = State.Land;
		}
	}

	public void Idle()
	{
		fsm.State = State.Idle;
	}
	
	public void Die()
	{
		fsm.State = State.Death;
	}
	
	public void BigAir()
	{
		fsm.State = State.BigAir;
	}
	
	public void Hit()
	{
		fsm.State = State.Hit;
	}
	
		
	public void EndManual()
	{
		fsm.State = State.Idle;
	}
	
	
	/// <summary>
	/// Message target that switches to the ramp charge pose.
	/// </summary>
	void StartTurbo()
	{
		fsm.State = State.RampCharge;
	}
	
	//-------------------------------------------------------------------  
	// Monobehaviour

	void Awake()
	{

	}
	
	void Start()
	{
		// Expects a child named Root with a direct child named player. That child's Animation must
		// hold the idle, turn, rampCharge, jump, land, death and groundHit clips; without it,
		// playerAnim stays null.
		Transform root = transform.Find("Root");
		Animation playerAnim = null;
		
		foreach (Transform child in root) {
			if ("player" == child.name) {
				playerAnim = child.animation;
				break;
			}
		}
		
		PlayerController playerCtrlComp = gameObject.GetComponent<PlayerController>();
		fsm = new AnimationsFSM(this, playerCtrlComp, playerAnim);
	}
	
	void Update()
	{
		fsm.Update();
	}
}
