// Stand-in for the racing framework: SoundsManager, the sound and music switches.
using UnityEngine;

public class SoundsManager : SBS.Core.Singleton<SoundsManager>
{
	public AudioClip musicClip;

	bool soundsActive = true;
	bool musicActive = true;
	AudioSource musicSource;

	public bool SoundsActive
	{
		get { return soundsActive; }
		set { soundsActive = value; }
	}

	// Off stops the music source last played, on plays it again.
	public bool MusicActive
	{
		get { return musicActive; }
		set
		{
			musicActive = value;
			if (musicSource == null)
			{
				return;
			}
			if (musicActive)
			{
				musicSource.Play();
			}
			else
			{
				musicSource.Stop();
			}
		}
	}

	public void PlaySource(AudioSource source)
	{
		if (soundsActive)
		{
			source.Play();
		}
	}

	public void PlayMusicSource(AudioSource source)
	{
		musicSource = source;
		if (musicActive)
		{
			source.Play();
		}
	}
}
