using System;

namespace com.norronor
{
	/// <summary>
	/// Runs the page call sequence: ready -> taking_screen_grab -> clearing_bmp_data ->
	/// transmitting_bmp_data -> rendering_screen_grab -> calling_requested_function -> ready.
	/// The owner updates it while the update pool is 0 or above; -1 means idle.
	/// </summary>
	public class FlashSwitcher : IStateable
	{
		private StateMachine _stateMachine;
		private CallArgs _requestedCall;
		
		public event EventHandler<UpdateEventArgs> UpdatePoolChanged;
		
		/// <summary>
		/// The screen's pixels, six hex digits (RRGGBB) each, sent to the page in chunks.
		/// </summary>
		public string ScreenGrabData;
		
		public FlashSwitcher()
		{
			// The machine must exist before the states are built, since they take it from here.
			this._stateMachine = new StateMachine();
			this._stateMachine.AddState(new Ready(StateId.READY, this));
			this._stateMachine.AddState(new TakingScreenGrab(StateId.TAKING_SCREEN_GRAB, this));
			this._stateMachine.AddState(new ClearingBmpData(StateId.CLEARING_BMP_DATA, this));
			this._stateMachine.AddState(new TransmittingBmpData(StateId.TRANSMITTING_BMP_DATA, this));
			this._stateMachine.AddState(new RenderingScreenGrab(StateId.RENDERING_SCREEN_GRAB, this));
			this._stateMachine.AddState(new CallingRequestedFunction(StateId.CALLING_REQUESTED_FUNCTION, this));
			this._stateMachine.ChangeState(StateId.READY);
		}
		
		public StateMachine StateMachine
		{
			get { return _stateMachine; }
		}
		
		/// <summary>
		/// Keeps the call and starts the sequence; the call is made once the grab has been sent.
		/// </summary>
		public void RequestFunction(CallArgs callArgs)
		{
			this._requestedCall = callArgs;
			ChangeUpdatePool(0);
			this._stateMachine.ChangeState(StateId.TAKING_SCREEN_GRAB);
		}
		
		public void CallRequestedFunction()
		{
			JSCaller.Call(this._requestedCall);
		}
		
		public void ChangeUpdatePool(int pool)
		{
			if (UpdatePoolChanged != null)
			{
				UpdatePoolChanged(this, new UpdateEventArgs(pool));
			}
		}
	}
}
