// Stand-in for the racing framework: VehicleTrackData, where an object is along the race track.
using DALTETEC.Math;
using UnityEngine;

public class VehicleTrackData : MonoBehaviour
{
	public int branchesMask;

	bool computed = false;
	float trackPosition = 0f;
	float trasversal = 0f;
	Vector3 tokenPosition = Vector3.zero;
	Vector3 tokenTangent = Vector3.forward;

	// Distance along the track from the start line.
	public float TrackPosition
	{
		get { Check(); return trackPosition; }
	}

	// Signed side offset from the track line, positive to the right.
	public float Trasversal
	{
		get { Check(); return trasversal; }
	}

	// The nearest point on the track line.
	public DALTETECVector3 TokenPosition
	{
		get { Check(); return tokenPosition; }
	}

	// The track's unit direction there.
	public DALTETECVector3 TokenTangent
	{
		get { Check(); return tokenTangent; }
	}

	void Check()
	{
		if (!computed)
		{
			Compute();
		}
	}

	void FixedUpdate()
	{
		Compute();
	}

	void Compute()
	{
		if (RacingManager.Instance == null || RacingManager.Instance.track == null || RacingManager.Instance.track.Length <= 0f)
		{
			return;
		}
		RacingManager.Instance.track.Project(transform.position, out trackPosition, out trasversal, out tokenPosition, out tokenTangent);
		computed = true;
	}
}
