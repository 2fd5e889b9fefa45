/*
 * On entering, asks the page through JSCaller to clear screen-grab data; its first update moves on
 * to "transmitting_bmp_data".
 */
using UnityEngine;

namespace com.norronor
{
	public class ClearingBmpData : FlashSwitcherState
	{
		
		public ClearingBmpData(string id, FlashSwitcher flashSwitcher) : base(id, flashSwitcher)
		{
			Debug.Log("-> ClearBmpDataState - created!");
		}
		
		public override void Enter()
		{
			Debug.Log ("-> ClearBmpDataState::Enter()");
			JSCaller.Call("clearScreenGrabData");
		}
		
		public override void Update()
		{
			this._stateMachine.ChangeState("transmitting_bmp_data");	
		}
		
		public override void Exit()
		{
			Debug.Log ("-> ClearBmpDataState::Exit()");	
		}			
	}
}
