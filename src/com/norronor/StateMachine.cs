/*
 * Besides StateMachine, defines State, a base whose Enter, Update and Exit do nothing until
 * overridden and which keeps its machine so it can switch states itself. WaitState counts a fixed
 * time down with Time.deltaTime and then switches to a given next state. States must be added
 * before any ChangeState names them.
 */
using UnityEngine;
using System.Collections.Generic;

namespace com.norronor
{
	/// <summary>
	/// Holds states by their Id and runs one at a time: ChangeState exits the current state and
	/// enters the new one, Update updates the current one.
	/// </summary>
	public class StateMachine
	{
		private Dictionary<string, IState> _states = new Dictionary<string, IState>();
		private IState _currentState;
		
		public IState CurrentState
		{
			get { return _currentState; }
		}
		
		public void AddState(IState state)
		{
			// Adding a state whose Id is already present replaces the earlier one.
			this._states[state.Id] = state;
		}
		
		public void ChangeState(string id)
		{
			if (this._currentState != null)
			{
				this._currentState.Exit();
			}
			// An unknown id throws from the dictionary after the old state's Exit has run, leaving
			// that exited state as current.
			this._currentState = this._states[id];
			// When a state calls ChangeState from its own Update, its Exit and the new state's
			// Enter both run inside that call.
			this._currentState.Enter();
		}
		
		public void Update()
		{
			if (this._currentState != null)
			{
				this._currentState.Update();
			}
		}
	}
	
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
			// Re-entering restarts the full wait.
			this._timeRemaining = this._waitTime;
		}
		
		public override void Update()
		{
			this._timeRemaining -= Time.deltaTime;
			
			// The test is strictly below zero. A wait of 1.5 s with 0.5 s frames leaves 1.0, 0.5
			// and 0.0, and switches on the fourth update.
			if (this._timeRemaining < 0)
			{
				_stateMachine.ChangeState(this._nextStateId);
			}
		}
	}
}
