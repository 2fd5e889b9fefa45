/*
 * Drives one racer's race display and its marker on the track map. Race callbacks do nothing
 * unless isHumanPlayer is set; for the human they update lap, position and best-lap text on the
 * shared JetSkiInterface. Start must run before the other methods: it finds the interface by the
 * "Interface" tag, creates a hidden player or opponent marker clip, links the TrackMapMarker to
 * the track's map and sends InitMapPosition. ShowMarkers and HideMarkers reveal or hide the
 * marker. The static counter, shared by every instance, stacks opponent markers below the
 * player's, and ResetRace sets it back to zero.
 */
using System;
using UnityEngine;
using pumpkin.display;
using SBS.Core;
using com.norronor;

public class JetSkiPlayerInterface : MonoBehaviour
{
	public bool isHumanPlayer = false;

	protected JetSkiInterface _interface;
	protected MovieClip mapMarker;
	/// <summary>
	/// Shared by all instances: the number of opponent markers currently shown; only non-human
	/// markers change it.
	/// </summary>
	protected static int counter = 0;
	
	
	public void OnRaceLapChanged(VehicleRaceData playerRaceData)
	{
		if (!this.isHumanPlayer)
			return;
		
		if (!playerRaceData.RaceEnded)
		{
			this._interface.UpdatePlayerLap(playerRaceData.Lap);
		}
		
		if (playerRaceData.LastLapTime > 0)
		{
			// A stored best lap below Single.Epsilon counts as none yet, so the first finished lap
			// always becomes best; for example, stored 0 and last lap 42.5 gives a new best of
			// 42.5.
			if (playerRaceData.LastLapTime < this._interface.PlayerData.GetCurrentBestLap() || this._interface.PlayerData.GetCurrentBestLap() < Single.Epsilon)
			{
				this._interface.PlayerData.SetCurrentBestLap(playerRaceData.LastLapTime);
				this._interface.SetBestLapText();
				this._interface.CreateLogFlyier("BEST LAP");
			}
		}
		
		// Once RaceEnded is set, OnRacePosChanged stops updating, so the final position is shown
		// here along with the end flyer.
		if (playerRaceData.RaceEnded)
		{
			this._interface.UpdatePlayerPosition(playerRaceData.Position);
			this._interface.CreateEndRaceFlyier(playerRaceData.Position);
		}
	}
	
	public void OnRacePosChanged(VehicleRaceData playerRaceData)
	{
		if (!this.isHumanPlayer)
			return;
		
		if (!playerRaceData.RaceEnded)
		{
			this._interface.UpdatePlayerPosition(playerRaceData.Position);
		}
	}

	
	
	
	
	
	public void OnMapPosChanged(Tuple<int, int> mapPos)
	{
		// Map updates can arrive before Start has found the interface; they are dropped until
		// then.
		if (null == this._interface)
			return;
		
		Tuple<int, int> mapOffset = this._interface.GetMapOffset();
		this.mapMarker.x = (mapOffset.First + mapPos.First);
		// The marker is lifted 5 units on level 4 and 10 units on every other level.
		this.mapMarker.y = (mapOffset.Second + mapPos.Second - (this._interface.CurrentLevel == 4 ? 5 : 10));		
	}
	
	void Start()
	{
		this._interface = GameObject.FindGameObjectWithTag("Interface").GetComponent<JetSkiInterface>();
		if (this.isHumanPlayer)
		{
			this._interface.gameObject.SendMessage("InitFade");
		}
		
		this.mapMarker = new MovieClip(this.isHumanPlayer ? "Flash/jetski.swf:mcCheckPlayerClass" : "Flash/jetski.swf:mcCheckOpponentClass"); 
		MovieClipOverlayCameraBehaviour.overlayCameraName = "UICamera";
		this.mapMarker.visible = false;
		
		this.mapMarker.gotoAndStop(1);
		this.gameObject.GetComponent<TrackMapMarker>().map = RacingManager.Instance.track.gameObject.GetComponent<TrackMap>();
		this.gameObject.SendMessage("InitMapPosition");
	}
	
	void OnDestroy()
	{
		this.mapMarker = null;
	}
	
	
	void ResetRace()
	{
		JetSkiPlayerInterface.counter = 0;
	}
	
	void ShowMarkers()
	{
		if (null != this.mapMarker)
		{
			this._interface.Maps.addChild(this.mapMarker);
			this.mapMarker.visible = true;
			// The player's marker goes to the top index, and each new opponent goes one step
			// lower. After the add, with 6 children, the first opponent goes to index 5 and the
			// second to index 4.
			this._interface.Maps.setChildIndex(this.mapMarker, this._interface.Maps.numChildren - (this.isHumanPlayer ? 1 : (1 + counter)));
			if (!this.isHumanPlayer)
				counter++;
		}
	}
	
	void HideMarkers()
	{
		if (null != this.mapMarker)
		{
			if (!this.isHumanPlayer)
				counter--;
			this.mapMarker.visible = false;
		}
	}
}
