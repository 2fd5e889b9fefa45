// Stand-in for the racing framework: vehicle inputs (base, keyboard, track-following AI) and the AI's sensor.
using System.Collections.Generic;
using UnityEngine;

// Throttle and steering read by VehiclePhysicsSimple from the first enabled input of its object.
public class VehicleInputs : MonoBehaviour
{
	public virtual float Throttle
	{
		get { return 0f; }
	}

	public virtual float Steering
	{
		get { return 0f; }
	}
}

public class KeyboardInputs : VehicleInputs
{
	public override float Throttle
	{
		get { return Input.GetAxis("Vertical"); }
	}

	public override float Steering
	{
		get { return Input.GetAxis("Horizontal"); }
	}

	void SetAIEnabled(bool flag)
	{
		enabled = !flag;
	}

	void DisableInputs()
	{
		enabled = false;
	}
}

// Full throttle, steering back to the track's middle line.
public class VehicleAIBase : VehicleInputs
{
	public AISensor sensor;

	VehicleTrackData trackData;

	public override float Throttle
	{
		get { return 1f; }
	}

	public override float Steering
	{
		get { return trackData != null ? Mathf.Clamp(-trackData.Trasversal * 0.2f, -1f, 1f) : 0f; }
	}

	void Awake()
	{
		sensor = GetComponentInChildren<AISensor>();
		trackData = GetComponent<VehicleTrackData>();
	}

	void SetAIEnabled(bool flag)
	{
		enabled = flag;
	}

	void DisableInputs()
	{
		enabled = false;
	}
}

// On a child of the vehicle with a trigger SphereCollider: keeps the objects inside it.
public class AISensor : MonoBehaviour
{
	protected List<GameObject> objects = new List<GameObject>();

	void OnTriggerEnter(Collider other)
	{
		// Not its own vehicle.
		for (Transform t = transform.parent; t != null; t = t.parent)
		{
			if (t == other.transform)
			{
				return;
			}
		}
		if (!objects.Contains(other.gameObject))
		{
			objects.Add(other.gameObject);
		}
	}

	void OnTriggerExit(Collider other)
	{
		objects.Remove(other.gameObject);
	}

	public void RemoveObject(GameObject go)
	{
		objects.Remove(go);
	}
}
