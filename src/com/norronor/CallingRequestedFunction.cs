/*
 * FlashSwitcher state: entering it calls the switcher's requested function, and its first update
 * moves the machine back to "ready", so it lasts one tick.
 */
using UnityEngine;

namespace com.norronor
{
	public class CallingRequestedFunction : FlashSwitcherState
	{
		public CallingRequestedFunction(string id, FlashSwitcher flashSwitcher) : base(id, flashSwitcher)
		{
			Debug.Log("-> CallingRequestedFunction - created!");
		}
		
		public override void Enter()
		{	
			Debug.Log ("-> CallingRequestedFunction::Enter()");
			this._flashSwitcher.CallRequestedFunction();
		}
		
		public override void Update()
		{
			this._stateMachine.ChangeState("ready");
		}
		
		
		public override void Exit()
		{
			Debug.Log ("-> CallingRequestedFunction::Exit()");	
		}
	}
}
