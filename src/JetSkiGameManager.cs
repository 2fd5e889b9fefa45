/*
 * Spawns short-lived effects, routes bonus pickups to the interface, sounds and player controller,
 * and relays level messages to the level root and camera manager. OnLevelStarted_Managers sets
 * cameraManager and OnLevelWasLoaded sets FenceRef, and OnStartPageEnter uses both.
 */
using UnityEngine;

public class JetSkiGameManager : MonoBehaviour {

	protected GameObject FenceRef;
	protected JetSkiCameraManager cameraManager;
	protected JetSkiInterface interfaceRef;
	protected JetSkiSoundsManager jetSkiSoundManager;

  public GameObject playerRef;

  public GameObject fxWaterSplash;
  public GameObject fxExplosion;
  private bool firstFrame = true;

  /// <summary>
  /// The player's splash is parented 0.2 below it so it moves with the player; any other object's
  /// splash stays at the given world position. Both are destroyed after 2.5 s.
  /// </summary>
  public void AddWaterSplash(Vector3 position, GameObject go)
  {
    Transform t = (Instantiate(fxWaterSplash) as GameObject).transform;
    if (go.GetInstanceID() == playerRef.GetInstanceID())
    {
      t.parent = go.transform;
      t.localPosition = new Vector3(0f, -0.2f, 0f);
    }
    else
    {
      t.position = position;
    }
    Destroy(t.gameObject, 2.5f);
  }

  public void AddFinalSplash(Vector3 position)
  {
    Transform t = (Instantiate(fxWaterSplash) as GameObject).transform;
    t.position = position;
    Destroy(t.gameObject, 2.5f);
  }

  public void AddExplosion(Vector3 position)
  {
    Transform t = (Instantiate(fxExplosion) as GameObject).transform;    
    t.position = position;
    Destroy(t.gameObject, 3.5f);
  }

  void OnBonusTaken(Bonus.BonusType bonusType)
  {
    // Bonuses are handled only when the player is not AI-controlled; any type other than Money is
    // treated as turbo.
    if (playerRef.GetComponent<PlayerController>().IsAIEnabled == false)
    {
      if (bonusType == Bonus.BonusType.Money)
      {
        interfaceRef.SendMessage("CreateFlyier", "200");
        jetSkiSoundManager.SendMessage("PlayBonusMoney");
      }
      else
      {
        playerRef.GetComponent<PlayerController>().SendMessage("OnBonusTurbo");
        jetSkiSoundManager.SendMessage("PlayBonusTurbo");
      }
    }  
  }

	void Awake()
  {
		interfaceRef = gameObject.transform.parent.GetComponentInChildren<JetSkiInterface>();
		jetSkiSoundManager = gameObject.GetComponent<JetSkiSoundsManager>();
	}

	void OnLevelWasLoaded() {
		FenceRef = GameObject.FindGameObjectWithTag("Fence");
	}

	void OnLevelStarted_Managers(JetSkiInterface.StartLevelMessage message)
	{
    // The level root is initialized before OnLevelStarted is broadcast through it.
    LevelRoot.Instance.Initialize();    
    playerRef = GameObject.Find("Player");
    cameraManager = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<JetSkiCameraManager>();
    Debug.Log("GAME MAnAGER ONLEVEL STARTED");
    LevelRoot.Instance.gameObject.BroadcastMessage("OnLevelStarted");
	}

	void OnStartPageEnter() {
    FenceRef.SetActiveRecursively(true);
    cameraManager.SendMessage("OnStartCamera");
    LevelRoot.Instance.BroadcastMessage("ResetRace");

    // Climbs to the topmost ancestor, only to log its child count and name.
    Transform root = this.transform;
    while (root.parent != null)
    {
      root = root.parent;
    }
    Debug.Log("ROOT OF ALL" + root.childCount + "name" + root.name);
	}

  void Update()
  {
    // StartInterface is sent once, on the first Update.
    if (firstFrame)
    {
      GameObject.FindGameObjectWithTag("Interface").SendMessage("StartInterface");
      firstFrame = false;
    }
  }
}
