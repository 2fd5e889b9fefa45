/*
 * Keeps its read offset in _sent, which Enter zeroes, so every visit resends the grab from its
 * first character.
 */
using UnityEngine;

namespace com.norronor
{
	/// <summary>
	/// Sends the grab to the page one chunk per Update, then goes to rendering_screen_grab.
	/// </summary>
	public class TransmittingBmpData : FlashSwitcherState
	{
		public const int CHUNK_LENGTH = 100000;
		
		private int _sent;
		
		public TransmittingBmpData(string id, FlashSwitcher flashSwitcher) : base(id, flashSwitcher)
		{
			Debug.Log("-> TransmittingBmpData - created!");
		}
		
		public override void Enter()
		{
			Debug.Log ("-> TransmittingBmpData::Enter()");
			this._sent = 0;
		}
		
		public override void Update()
		{
			string data = this._flashSwitcher.ScreenGrabData;
			// The state changes on the Update after the last chunk; an empty grab sends nothing.
			if (this._sent >= data.Length)
			{
				this._stateMachine.ChangeState("rendering_screen_grab");
				return;
			}
			
			// A 12,441,600-character grab goes out as 124 full chunks and one of 41,600, then the
			// 126th Update moves on.
			int length = System.Math.Min(CHUNK_LENGTH, data.Length - this._sent);
			JSCaller.Call("addScreenGrabData", data.Substring(this._sent, length));
			this._sent += length;
		}
		
		public override void Exit()
		{
			Debug.Log ("-> TransmittingBmpData::Exit()");
		}
	}
}
