/*
 * Plays the fence's knock-down clip and queues camera time effects the first time FenceTrigger
 * reports a hit; ResetRace rewinds the clip and rearms it.
 */
using UnityEngine;

public class Fence : MonoBehaviour 
{
	protected bool animStarted = false;
	protected InterpolatedTimeEffects interpTimeEffects;
	protected float splatTime = -1.0f;
	
	public Animation anim_root;

	void Start ()
	{
		interpTimeEffects = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<InterpolatedTimeEffects>();
	}
	
	void Update () 
	{
		if(TimeManager.Instance.MasterSource.IsPaused) return;
	}
	
	private void ResetRace()
	{
		anim_root["anim_9"].normalizedTime = 0.0f;
		anim_root["anim_9"].speed = 0.0f;
		anim_root.Play("anim_9");
		
		animStarted = false;
	}
	
	void OnFenceCollision()
	{
		// Repeat hits are ignored until ResetRace clears animStarted.
		if (!animStarted) {
			animStarted = true;
			anim_root["anim_9"].speed = 0.75f;
			anim_root.Play();
		
			splatTime = TimeManager.Instance.MasterSource.TotalTime;
			// Each call's middle value equals the previous call's last one, running 1.0, down to
			// 0.1, held, then back to 1.0.
			interpTimeEffects.AddInterpEffect(0.10f,1.0f,1.0f);
			interpTimeEffects.AddInterpEffect(0.25f,1.0f,0.1f);
			interpTimeEffects.AddInterpEffect(0.75f,0.1f, 0.1f);
			interpTimeEffects.AddInterpEffect(0.25f,0.1f, 1.0f);
		}
	}
}
