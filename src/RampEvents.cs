/*
 * Plays the ramp sound when RampTrigger sends OnRampTrigger, reusing the log source of the
 * JetSkiPlayerSounds on the same object.
 */
using UnityEngine;

public class RampEvents : MonoBehaviour 
{
	protected AudioSource audioSource; 
	public AudioClip rampClip;

	// Use this for initialization
	void Awake ()
	{
		
	}
	
	// Use this for initialization
	void Start () 
	{
		audioSource = GetComponent<JetSkiPlayerSounds>().LogSource;
	}
	
	void OnRampTrigger()
	{
		// These settings are reapplied on every trigger because the source is borrowed from
		// JetSkiPlayerSounds.
		audioSource.minDistance = 6.0f;
		audioSource.maxDistance = 120.0f;
		audioSource.clip = rampClip;
		audioSource.volume = 1.0f;
		SoundsManager.Instance.PlaySource(audioSource);
	}
}
