using UnityEngine;

namespace com.norronor
{
	/// <summary>
	/// Base state with empty hooks, so subclasses override only what they need. The Id is the
	/// string that is passed to ChangeState.
	/// </summary>
	public class State : IState
	{
		protected StateMachine _stateMachine;
		protected string       _id = string.Empty;
		
		public State(string id, StateMachine stateMachine)
		{
			this._id = id;
			this._stateMachine = stateMachine;
		}
		
		public string Id
		{
			get {return _id;}	
		}
		
		public virtual void Enter()	{}
		public virtual void Update() {}
		public virtual void Exit() {}
	}

	public class WaitState : State
	{	
		protected float  _waitTime;
		
		private float  _timeRemaining;
		private string _nextStateId;
		
		public WaitState(string id, StateMachine stateMachine, float t, string nextStateId) : base(id, stateMachine)
		{
			this._waitTime    = t;
			this._nextStateId = nextStateId;
		}
		
		public override void Enter()
		{
			// The timer restarts on every Enter, so re-entering waits the full time again.
			this._timeRemaining = this._waitTime;
		}
		
		public override void Update()
		{
			this._timeRemaining -= Time.deltaTime;
			
			// The test is strictly below zero: a wait of 0 switches on the first Update, and any
			// overshoot is dropped.
			if (this._timeRemaining < 0)
			{
				_stateMachine.ChangeState(this._nextStateId);
			}
		}
	}
}
