/*
 * Captures the screen into the switcher in a single Update, as the hex string TransmittingBmpData
 * later sends; the constructor, Enter and Exit only log.
 */
using UnityEngine;
using System.Text;

namespace com.norronor
{
	/// <summary>
	/// Reads the screen's pixels into the switcher on its first Update, then goes to
	/// clearing_bmp_data.
	/// </summary>
	public class TakingScreenGrab : FlashSwitcherState
	{
		public TakingScreenGrab(string id, FlashSwitcher flashSwitcher) : base(id, flashSwitcher)
		{
			Debug.Log("-> TakingScreenGrab - created!");
		}
		
		public override void Enter()
		{
			Debug.Log ("-> TakingScreenGrab::Enter()");
		}
		
		public override void Update()
		{
			Texture2D grab = new Texture2D(Screen.width, Screen.height);
			grab.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
			grab.Apply();
			
			// GetPixels32 gives rows bottom to top, each left to right, and alpha is dropped, so a
			// 1920x1080 screen yields 2,073,600 pixels and 12,441,600 characters.
			Color32[] pixels = grab.GetPixels32();
			StringBuilder data = new StringBuilder(pixels.Length * 6);
			foreach (Color32 pixel in pixels)
			{
				// x2 pads to two lowercase digits: 10 gives 0a.
				data.Append(pixel.r.ToString("x2")).Append(pixel.g.ToString("x2")).Append(pixel.b.ToString("x2"));
			}
			this._flashSwitcher.ScreenGrabData = data.ToString();
			
			this._stateMachine.ChangeState("clearing_bmp_data");
		}
		
		public override void Exit()
		{
			Debug.Log ("-> TakingScreenGrab::Exit()");
		}
	}
}
