// Stand-in for the racing framework: VehiclePhysicsSimple, plain driving along the track.
using DALTETEC.Math;
using UnityEngine;

public class VehiclePhysicsSimple : MonoBehaviour
{
	// Traction 6579 gives about 30 m/s at full throttle.
	public float traction = 6579f;

	const float SpeedPerTraction = 30f / 6579f;
	const float MaxSteeringAngle = 30f;

	VehicleTrackData trackData;

	public DALTETECVector3 Velocity
	{
		get { return rigidbody.velocity; }
	}

	void Awake()
	{
		trackData = GetComponent<VehicleTrackData>();
	}

	void FixedUpdate()
	{
		Rigidbody body = rigidbody;
		if (body == null || body.isKinematic)
		{
			return;
		}
		VehicleInputs input = null;
		foreach (VehicleInputs i in GetComponents<VehicleInputs>())
		{
			if (i.enabled)
			{
				input = i;
				break;
			}
		}
		Vector3 v = body.velocity;
		Vector3 flat;
		if (input == null)
		{
			// Nobody drives: it coasts to a stop.
			flat = new Vector3(v.x, 0f, v.z) * 0.9f;
		}
		else
		{
			// Heads along the track, turned by the steering.
			Vector3 ahead = trackData != null ? (Vector3)trackData.TokenTangent : transform.forward;
			ahead = new Vector3(ahead.x, 0f, ahead.z).normalized;
			Vector3 heading = Quaternion.AngleAxis(input.Steering * MaxSteeringAngle, Vector3.up) * ahead;
			flat = heading * (input.Throttle * traction * SpeedPerTraction);
		}
		body.velocity = new Vector3(flat.x, v.y, flat.z);
		// The craft turns after its course, so a turn makes it slide sideways for a moment.
		if (flat.sqrMagnitude > 0.01f)
		{
			transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(flat), 0.1f);
		}
	}
}
