// Stand-in for the racing framework: Track, a closed loop of points that positions are projected on.
using UnityEngine;

public class Track : MonoBehaviour
{
	// World-space closed loop in driving order; points[0] is on the start/finish line.
	public Vector3[] points;

	float[] starts;
	float length = 0f;

	public float Length
	{
		get
		{
			if (starts == null)
			{
				Initialize();
			}
			return length;
		}
	}

	// Computes where each segment starts along the loop, and its length.
	public void Initialize()
	{
		int n = points == null ? 0 : points.Length;
		starts = new float[n];
		length = 0f;
		for (int i = 0; i < n; i++)
		{
			starts[i] = length;
			length += Vector3.Distance(points[i], points[(i + 1) % n]);
		}
	}

	// Nearest point on the loop (measured on the ground plane): distance along it, signed side
	// offset (positive to the right of the tangent), the point itself and the unit tangent there.
	public void Project(Vector3 pos, out float distance, out float side, out Vector3 nearest, out Vector3 tangent)
	{
		if (starts == null)
		{
			Initialize();
		}
		distance = 0f;
		side = 0f;
		nearest = pos;
		tangent = Vector3.forward;
		float best = float.MaxValue;
		float bestT = 0f;
		int n = starts.Length;
		for (int i = 0; i < n && n > 1; i++)
		{
			Vector3 a = points[i];
			Vector3 d = points[(i + 1) % n] - a;
			Vector3 flat = new Vector3(d.x, 0f, d.z);
			float t = flat.sqrMagnitude > 0f ? Mathf.Clamp01(Vector3.Dot(new Vector3(pos.x - a.x, 0f, pos.z - a.z), flat) / flat.sqrMagnitude) : 0f;
			Vector3 q = a + d * t;
			float dist = new Vector3(pos.x - q.x, 0f, pos.z - q.z).sqrMagnitude;
			// At a corner the next segment wins a tie, so a vehicle past the corner turns into it.
			if (dist < best - 1e-4f || (dist < best + 1e-4f && bestT >= 1f && t < 1f))
			{
				best = dist;
				bestT = t;
				nearest = q;
				tangent = d.normalized;
				distance = starts[i] + d.magnitude * t;
				Vector3 right = Vector3.Cross(Vector3.up, flat).normalized;
				side = Vector3.Dot(new Vector3(pos.x - q.x, 0f, pos.z - q.z), right);
			}
		}
		if (distance >= length)
		{
			distance -= length;
		}
	}
}
