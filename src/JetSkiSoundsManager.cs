/*
 * Plays game-wide sounds on five AudioSources added in Awake: music and jingles on musicSource,
 * short cues on logSource, the turbo bonus on turboSource, and engine revs on two offgame sources.
 * Each music method sets the clip on musicSource, records it in SoundsManager.Instance.musicClip,
 * then calls PlayMusicSource. The end-game sound and the jingles stop the current music and play
 * once, while interface and in-game music loop. FadeMusic raises music volume a step toward full
 * each time it is called.
 */
using UnityEngine;

public class JetSkiSoundsManager : MonoBehaviour
{
	public AudioClip bonus_money;
	
    public AudioClip ingameMusic;
	public AudioClip interfaceMusic;
	public AudioClip positiveJingle;
	public AudioClip negativeJingle;
	public AudioClip click;
	public AudioClip endGame;
	public AudioClip ready;
	public AudioClip go;
	public AudioClip bonusTurbo;
	public AudioClip[] offgameEngine;
	
	
	protected AudioSource musicSource;
	protected AudioSource logSource;
	protected AudioSource turboSource;
	protected AudioSource offgameSource;
	protected AudioSource offgameSource2;
	
	protected float fadeSource;
	protected float fadeTarget;
	protected float fadeStartTime = -1;
	protected float bgStartPitch;
	
    private void PlayBonusMoney()
    {
        logSource.clip = bonus_money;
        SoundsManager.Instance.PlaySource(logSource);
    }
    
    public void PlayBonusTurbo()
    {
        turboSource.clip = bonusTurbo;
        turboSource.volume = 1.0f;
        SoundsManager.Instance.PlaySource(turboSource);
    }
    
    
    /// <summary>
    /// The last engine clip index, so the main offgame source does not play the same clip twice in
    /// a row.
    /// </summary>
    private int prevEngineIndex = 0;
    public void PlayOffgameEngine()
    {
        // The index is 0 to 2, so offgameEngine needs at least three clips.
        int index = Random.Range(0, 3);
        if (!offgameSource.isPlaying)
        {
        	// On a repeat the next clip is used, wrapping around. With three clips and prev 2, a
        	// roll of 2 plays clip 3 % 3 = 0.
        	if (index != prevEngineIndex)
        	{
        		offgameSource.clip = offgameEngine[index];
        		prevEngineIndex = index;
        	}
        	else
        	{
        		offgameSource.clip = offgameEngine[++index%offgameEngine.Length];
        		prevEngineIndex = index%offgameEngine.Length;
        	}
        	SoundsManager.Instance.PlaySource(offgameSource);
        }
        else
        {
        	// While the first source is still sounding, the second plays the clip after the rolled
        	// one. A roll of 1 plays clip 2.
        	offgameSource2.clip = offgameEngine[++index%offgameEngine.Length];
        	prevEngineIndex = index%offgameEngine.Length;
        	SoundsManager.Instance.PlaySource(offgameSource2);
        }
        
        
    }

    private void PlayClick()
    {
        logSource.clip = click;
        SoundsManager.Instance.PlaySource(logSource);
    }
    
    private void PlayGo()
    {
        logSource.clip = go;
        SoundsManager.Instance.PlaySource(logSource);
    }
    
    private void PlayReady()
    {
        logSource.clip = ready;
        SoundsManager.Instance.PlaySource(logSource);
    }
    
	private void PlayEndGame()
    {
        musicSource.Stop();
        musicSource.clip = endGame;
        musicSource.loop = false;
        // SoundsManager is given the same clip as the source before playback.
        SoundsManager.Instance.musicClip = endGame;
        SoundsManager.Instance.PlayMusicSource(musicSource);
    }
    
    private void PlayPositiveJingle()
    {
        musicSource.Stop();
        musicSource.clip = positiveJingle;
        musicSource.loop = false;
        SoundsManager.Instance.musicClip = positiveJingle;
        SoundsManager.Instance.PlayMusicSource(musicSource);
    }
    
    private void PlayNegativeJingle()
    {
        musicSource.Stop();
        musicSource.clip = negativeJingle;
        musicSource.loop = false;
        SoundsManager.Instance.musicClip = negativeJingle;
        SoundsManager.Instance.PlayMusicSource(musicSource);
    }
    
	private void PlayInterfaceMusic()
	{
		musicSource.clip = interfaceMusic;
        musicSource.loop = true;
        SoundsManager.Instance.musicClip = interfaceMusic;
        SoundsManager.Instance.PlayMusicSource(musicSource);
	}
	
	private void PlayIngameMusic()
	{
		musicSource.clip = ingameMusic;
        musicSource.loop = true;
        SoundsManager.Instance.musicClip = ingameMusic;
        SoundsManager.Instance.PlayMusicSource(musicSource);
	}
	
    /// <summary>
    /// Closes the fraction DeltaTime of the gap to full volume on each call. With volume 0.5 and a
    /// DeltaTime of 0.02, the volume becomes 0.51; it approaches 1 without passing it while
    /// DeltaTime stays at or below 1.
    /// </summary>
    public void FadeMusic()
    {        
       float deltaTime = TimeManager.Instance.MasterSource.DeltaTime;
       musicSource.volume = musicSource.volume + (1f - musicSource.volume) * deltaTime;        
    }

    void Awake()
    {
    	musicSource = gameObject.AddComponent<AudioSource>();
        musicSource.volume = 1.0f;
        musicSource.playOnAwake = false;
        musicSource.loop = true;
       
    	logSource = gameObject.AddComponent<AudioSource>();
        logSource.playOnAwake = false;
        logSource.volume = 1.0f;
        
        turboSource = gameObject.AddComponent<AudioSource>();
        turboSource.playOnAwake = false;
        turboSource.loop = false;
        turboSource.volume = 1.0f;
        
        offgameSource = gameObject.AddComponent<AudioSource>();
        offgameSource.playOnAwake = false;
        offgameSource.loop = false;
        offgameSource.volume = 0.5f;
        
        offgameSource2 = gameObject.AddComponent<AudioSource>();
        offgameSource2.playOnAwake = false;
        offgameSource2.loop = false;
        offgameSource2.volume = 0.5f;
    }
}
