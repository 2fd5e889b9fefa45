/*
 * Plays one jet ski's sounds through five AudioSources that Awake adds to the object. All one-shot
 * effects share logSource. Start begins the looping engine on bgSource for every racer, and the
 * water loop on envSource only for the human. Each frame, Update maps speed onto engine pitch and
 * water volume, and for the human it also fires slide sounds. Collisions above an impact threshold
 * play a hit sound, plus an ouch for the human, at most once per second. Every sound is played
 * through SoundsManager.Instance.PlaySource.
 */
using UnityEngine;

public class JetSkiPlayerSounds : MonoBehaviour
{
	public AudioClip bonus_money;
	public AudioClip[] hit;
	public AudioClip landing;
	public AudioClip loop_engine;
	public AudioClip loop_water;
	public AudioClip[] ouch;
	public AudioClip[] turn;
	public AudioClip[] yeah;
	
	protected PlayerController playerController;
	
	protected AudioSource bgSource;
	protected AudioSource ogSource;
	protected AudioSource logSource;
	protected AudioSource igSource;
	protected AudioSource envSource;
	
	protected float fadeSource;
	protected float fadeTarget;
	protected float fadeStartTime = -1;
	protected float bgStartPitch;
	protected float envStartVolume;
	
	protected PlayerController humanPlayer;
	protected PlayerController AIPlayer;
	
	/// <summary>
	/// Turn-sound latches: a canPlay flag allows one sound for its slide direction, and a played
	/// flag marks that it has just fired.
	/// </summary>
	protected bool canPlayTurnLeft = true;
	protected bool canPlayTurnRight = true;
	protected bool playedLeftTurn = false;
	protected bool playedRightTurn = false;
	/// <summary>
	/// The speed at which engine pitch and water volume reach their highest values.
	/// </summary>
	protected float maxPlayerSpeed = 40f;
	/// <summary>
	/// The master-clock time of the last hit sound, used to keep hits at least one second apart.
	/// </summary>
	protected float lastCollisionHitTime = 0f;
	
   
    
    public void PlayBonusMoney()
    {
        logSource.clip = bonus_money;
        logSource.volume = 1.0f;
        SoundsManager.Instance.PlaySource(logSource);
    }
    
    public void PlayHit()
    {
        // Random.Range with ints excludes the maximum, so the index is 0 to 2 and hit needs at
        // least three clips; ouch needs two, turn three and yeah one.
        int index = Random.Range(0, 3);
        logSource.clip = hit[index];
        logSource.volume = 1.0f;
        SoundsManager.Instance.PlaySource(logSource);
    }
    
    public void PlayLanding(float maxWaterDistance)
    {
    	// These distance settings stay on logSource and apply to the effects played after this
    	// one.
    	logSource.minDistance = 7f;
    	logSource.maxDistance = 120f;
    	// For example, a maxWaterDistance of 4 gives 0.3 + 0.4 = 0.7, and 7 or more clamps to full
    	// volume.
    	float loudness = Mathf.Clamp( 0.3f + maxWaterDistance/10, 0f, 1f );
        logSource.clip = landing;
        logSource.volume = loudness;
        SoundsManager.Instance.PlaySource(logSource);
    }

	public void PlayOuch()
	{
		int index = Random.Range(0, 2);
        logSource.clip = ouch[index];
        logSource.volume = 1.0f;
        SoundsManager.Instance.PlaySource(logSource);
	}
	
	public void PlayTurn()
    {
        int index = Random.Range(0, 3);
        logSource.clip = turn[index];
        logSource.volume = 1.0f;
        SoundsManager.Instance.PlaySource(logSource);
    }
    
    public void PlayYeah()
    {
        int index = Random.Range(0, 1);
        logSource.clip = yeah[index];
       logSource.volume = 1.0f;
        SoundsManager.Instance.PlaySource(logSource);
    }
    
    
    
	public void PlayLoopEngine()
	{
        bgSource.clip = loop_engine;
        bgSource.loop = true;
    	bgSource.minDistance = 8f;
    	bgSource.maxDistance = 150f;
        SoundsManager.Instance.PlaySource(bgSource);
	}
	
	public void PlayLoopEngineOpponent()
	{
        bgSource.clip = loop_engine;
        bgSource.loop = true;
    	// An opponent's engine is heard over a shorter range (5 to 50) than the human's (8 to
    	// 150).
    	bgSource.minDistance = 5f;
    	bgSource.maxDistance = 50f;
        SoundsManager.Instance.PlaySource(bgSource);
	}
    
    public void PlayLoopWater()
    {
        envSource.clip = loop_water;
        envSource.loop = true;
    	envSource.minDistance = 8f;
    	envSource.maxDistance = 150f;

        SoundsManager.Instance.PlaySource(envSource);
    }
    
    public void StopIgSource()
    {
        igSource.Stop();
    }
    
    public AudioSource LogSource
    {
        get{return logSource;}
    }
    
    
    void OnCollisionEnter(Collision collision)
    {
        // no hit sound for ramp contacts or for a human player driven by the AI
       if ((playerController.IsOnRamp && collision.collider.name.Contains("ramp")) ||
           (playerController.IsHumanPlayer && playerController.IsAIEnabled))
        return;
        
        // the impact speed along the contact normal decides how hard the hit was, at most one hit sound per second
        float currentTime = TimeManager.Instance.MasterSource.TotalTime;
        // For example, an impact of 20 along the normal with the last hit at 3.2 s and the time
        // now 4.5 s plays; at 3.9 s it is skipped.
        if (Vector3.Dot(collision.relativeVelocity, collision.contacts[0].normal) > 15f && currentTime >= lastCollisionHitTime + 1f)
        {
            lastCollisionHitTime = currentTime;
            PlayHit();
            
            if (playerController.IsHumanPlayer)
            {
                PlayOuch();
            }
                
        }
    }
    
	void Awake()
    {
        playerController = gameObject.GetComponent<PlayerController>();
		// Engine loop source; Update raises its pitch from the base stored below.
		bgSource = gameObject.AddComponent<AudioSource>();
        bgSource.playOnAwake = false;
        bgSource.volume = 0.276f;
        bgSource.loop = true;
        
	
        ogSource = gameObject.AddComponent<AudioSource>();
        ogSource.playOnAwake = false;
        ogSource.volume = 1.0f;
      
		logSource = gameObject.AddComponent<AudioSource>();
        logSource.playOnAwake = false;
        logSource.volume = 1.0f;
        
    	igSource = gameObject.AddComponent<AudioSource>();
        igSource.playOnAwake = false;
        igSource.volume = 0.5f;
        
    	envSource = gameObject.AddComponent<AudioSource>();
        envSource.playOnAwake = false;
        envSource.volume = 0.24f;
        // Base volume that Update adds the speed term to.
        envStartVolume = envSource.volume;
	
		bgSource.pitch = 0.1f;
		// Base pitch that Update adds the speed term to.
		bgStartPitch = bgSource.pitch;

	}
	
	void Start()
	{
		if (playerController.IsHumanPlayer)
		{
			PlayLoopEngine();
			PlayLoopWater();
		}
		else
		{
			PlayLoopEngineOpponent();
		}
	}
	
	
	/// <summary>
	/// Slide sounds alternate in direction. A slide above 0.5 plays a left sound and re-arms the
	/// right one; further left sounds wait until a slide below -0.5 plays a right sound, and the
	/// reverse holds too.
	/// </summary>
	private void UpdateTurnSound()
	{
		// update slide sound
		float slideSpeed = playerController.NormalizedSlideSpeed;
		
		
        if (slideSpeed > 0.5f && canPlayTurnLeft)
        {
            PlayTurn();
            playedLeftTurn = true;
            canPlayTurnLeft = false;
            
            playedRightTurn = false;
            canPlayTurnRight = true;
        }
        if (slideSpeed < -0.5f && canPlayTurnRight)
        {
        	PlayTurn();
        	playedRightTurn = true;
        	playedLeftTurn = false;
        	
        	canPlayTurnLeft = true;
        	canPlayTurnRight = false;
        }
        
        
        if (playedLeftTurn && !canPlayTurnLeft)
        {
            canPlayTurnLeft = slideSpeed <= 0.25f;
            playedLeftTurn = false;
        }
        if (playedRightTurn && !canPlayTurnRight)
        {
            canPlayTurnRight = slideSpeed >= -0.25f;
            playedRightTurn = false;
        }
	}
	
	private void Update()
	{
		float speed = playerController.Velocity.magnitude;
		speed /= maxPlayerSpeed;
		// For example, a speed of 20 gives 0.5, so the pitch is 0.1 + 0.75 = 0.85 and the water
		// volume is 0.24 + 0.25 = 0.49. At 40 or more these reach 1.6 and 0.74.
		speed = Mathf.Clamp01(speed);
		
		
		
		bgSource.pitch = bgStartPitch + speed * 1.5f;
		envSource.volume = envStartVolume + speed * 0.5f;
		
		if (playerController.IsHumanPlayer)
		{
			UpdateTurnSound();	
		}
	}
}
