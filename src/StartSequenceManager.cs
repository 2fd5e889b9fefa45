/*
 * Schedules a "ready" signal and, goDelay seconds later, a "go" signal on the master game clock,
 * then fires each one once from Update. OnStartReadyGo sets both times and ResetRace clears them.
 * "Ready" goes only to the interface, while "go" also reaches the vehicles through RacingManager.
 */
using UnityEngine;

public class StartSequenceManager : MonoBehaviour 
{
	protected JetSkiInterface _interface;
	protected float goDelay = 1.2f;
	
	protected float goTime = -1;
	protected float readyTime = -1;
	
	// Use this for initialization
	void Start () 
	{
		_interface = GameObject.FindGameObjectWithTag("Interface").GetComponent<JetSkiInterface>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// While the clock is paused no times are checked, so pending signals wait until it
		// resumes.
		if (TimeManager.Instance.MasterSource.IsPaused)
		{
			return;
		}
		
		float currentTime = TimeManager.Instance.MasterSource.TotalTime;
		
		if (readyTime > -1 && currentTime >= readyTime)
		{
			_interface.transform.SendMessage("OnReady", SendMessageOptions.DontRequireReceiver);
			
			// -1 marks the signal as not scheduled, which stops it from firing again on later
			// frames.
			readyTime = -1;
		}
		
		if (goTime > 0 && currentTime >= goTime)
		{
			_interface.transform.SendMessage("OnGo", SendMessageOptions.DontRequireReceiver);
			RacingManager.Instance.SendMessageToVehicles("OnGo");
			
			goTime = -1f;
		}
	}
	
	private void OnStartReadyGo(float startDelay)
	{	
		float currentTime = TimeManager.Instance.MasterSource.TotalTime;
		
		readyTime = currentTime + startDelay;
		// Example: a call at time 10 with startDelay 3 puts ready at 13 and go at 14.2.
		goTime = currentTime + startDelay + goDelay;
	}
	
	private void ResetRace()
	{
		readyTime = -1f;
		goTime = -1f;
	}
}
