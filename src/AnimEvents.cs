using UnityEngine;

//This component acts as AnimationEventReceiver for Destructibles.
//You can attach this component to the animated transform. 

[ExecuteInEditMode()]
public class AnimEvents : MonoBehaviour {
	
	#region GameObject References
	protected	FollowVehicleClassic	followCamera;
	#endregion
	
	//Links to Particle Emitters: 
	public ParticleSystem[]	emitters;
	//Links to Triggers / Colliders to activate or deactivate:
	public Collider[]	colliders;

	//Links to audio sources
	public AudioSource[]	audioSources;

	/// <summary>
	/// The camera is found by the "MainCamera" tag. This also runs in edit mode.
	/// </summary>
	void		Awake()
	{
		//Acquire camera:
		followCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<FollowVehicleClassic>();
	}

	public void PlayEmitter(string name)
	{
		
		
		foreach (var em in emitters) 
		{
			// Substring match, so every emitter whose name contains the string plays. Each one
			// also requests the sound name + "_audio", which must match exactly.
			if (em.name.Contains(name)) 
			{
				em.Play();
				//Play the sound along with the emitter:
				PlaySound(name + "_audio");
			}
		}
	}

	/// <summary>
	/// Plays a camera noise useful for camera shaking when destructibles explode
	/// </summary>
	/// <param name="name">Name.</param>
	public void PlayCameraNoise(string name)
	{
		followCamera.StartNoise(
										   TimeManager.Instance.MasterSource.TotalTime,
										   0.26f,
										   4.6f,
										   false
			); 
		
	}

	public void	PlaySound(string name)
	{
		foreach (var a in audioSources)
		{
			if (a.name == name)
				SoundsManager.Instance.PlaySource(a);
		}
	}

	/// <summary>
	/// Enables the collider identified by the <name> string.
	/// </summary>
	public void EnableCollider(string name)
	{
		foreach (var c in colliders) 
		{
			if (c.name == name) 
			{
				// Enabling activates the collider's whole GameObject and the Collider component.
				c.gameObject.active = true;
				c.enabled = true;
			}
		}
	}
	
	/// <summary>
	/// Disables the collider identified by the <name> string. 
	/// </summary>
	public void DisableCollider(string name)
	{
		foreach (var c in colliders) 
		{
			if (c.name == name) 
			{
				// Disabling turns off only the Collider component. The GameObject stays active.
				c.enabled = false;;
			}
		}
	}

	/// <summary>
	/// Removes killer flag from the destructible so the player can continue.
	/// </summary>
	public void RemoveKiller()
	{
		Debug.Log("REMOVE KILLER");
		// Expects DestructibleObject on the direct parent of this transform.
		transform.parent.GetComponent<DestructibleObject>().Killer = false;
	}
}
