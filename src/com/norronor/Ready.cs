/*
 * Idle state of the FlashSwitcher machine. Entering it calls ChangeUpdatePool(-1), and with no
 * Update it stays until something else changes state.
 */
using UnityEngine;

namespace com.norronor
{
	public class Ready : FlashSwitcherState
	{
		public Ready(string id, FlashSwitcher flashSwitcher) : base(id, flashSwitcher)
		{
			Debug.Log("-> ReadyState - created!");
		}
		
		public override void Enter()
		{	
			Debug.Log ("-> ReadyState::Enter()");
			this._flashSwitcher.ChangeUpdatePool(-1);
		}
		
		public override void Exit()
		{
			Debug.Log ("-> ReadyState::Exit()");	
		}
	}
}
