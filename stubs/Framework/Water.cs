// Stand-in for the racing framework: Ocean (flat water at the object's height) and Buoyancy.
using UnityEngine;

public class Ocean : MonoBehaviour
{
	public float scale = 1f;

	public float GetWaterHeightAtLocation(float x, float z)
	{
		return transform.position.y;
	}
}

// Keeps its body from sinking under the surface, so gravity holds it on the water.
public class Buoyancy : MonoBehaviour
{
	Ocean ocean;
	bool inWater = false;

	// Within 0.6 of the surface, or under it.
	public bool isInWater
	{
		get { return inWater; }
	}

	void FixedUpdate()
	{
		if (ocean == null)
		{
			GameObject go = GameObject.Find("Ocean");
			ocean = go != null ? go.GetComponent<Ocean>() : null;
			if (ocean == null)
			{
				return;
			}
		}
		Vector3 p = transform.position;
		float height = ocean.GetWaterHeightAtLocation(p.x, p.z);
		inWater = p.y - height < 0.6f;
		Rigidbody body = rigidbody;
		if (p.y < height && body != null && !body.isKinematic)
		{
			transform.position = new Vector3(p.x, height, p.z);
			Vector3 v = body.velocity;
			if (v.y < 0f)
			{
				body.velocity = new Vector3(v.x, 0f, v.z);
			}
		}
	}
}
