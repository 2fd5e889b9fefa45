/*
 * Base for FlashSwitcher states: binds each state to the switcher's own StateMachine and keeps the
 * switcher for subclasses.
 */
using UnityEngine;

namespace com.norronor
{
	public class FlashSwitcherState : State
	{
		protected FlashSwitcher _flashSwitcher;
		
		public FlashSwitcherState(string id, FlashSwitcher flashSwitcher) : base(id, flashSwitcher.StateMachine)
		{	
			this._flashSwitcher = flashSwitcher; 
		}
	}
}
