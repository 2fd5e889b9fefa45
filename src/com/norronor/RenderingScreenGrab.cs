/*
 * On entering, asks the page through JSCaller to render the screen grab; its first update moves on
 * to "calling_requested_function".
 */
using UnityEngine;

namespace com.norronor
{
	public class RenderingScreenGrab : FlashSwitcherState
	{
		public RenderingScreenGrab(string id, FlashSwitcher flashSwitcher) : base(id, flashSwitcher)
		{
			Debug.Log("-> RenderingScreenGrab - created!");
		}
		
		public override void Enter()
		{	
			Debug.Log ("-> RenderingScreenGrab::Enter()");
			JSCaller.Call("renderScreenGrab");
		}
		
		public override void Update()
		{
			this._stateMachine.ChangeState("calling_requested_function");
		}
		
		public override void Exit()
		{
			Debug.Log ("-> RenderingScreenGrab::Exit()");	
		}	
	}
}
