// Stand-in for the racing framework: FollowVehicleClassic, the chase camera of the follow state.
using UnityEngine;

public class FollowVehicleClassic : MonoBehaviour
{
	public Vector3 sourceOffset;
	public Vector3 targetOffset;
	public Vector3 pivotOffset;
	public GameObject vehicle;

	bool noiseProgressive = false;
	Vector3 noise = Vector3.zero;
	float noiseTimer = -1f;
	float noiseIntensity = 1f;
	float noiseDuration = 1f;

	// A running shake is kept when the new one is weaker; noiseTimer holds the end time.
	public void StartNoise(float now, float duration, float intensity, bool progressive)
	{
		if (now - noiseTimer < 0f && intensity < noiseIntensity)
		{
			return;
		}
		noiseTimer = now + duration;
		noiseIntensity = intensity;
		noiseProgressive = progressive;
		noiseDuration = duration;
	}

	void OnFollowVehicleClassicEnter(float time)
	{
		Place();
	}

	void OnFollowVehicleClassicExec(float time)
	{
		float deltaTime = TimeManager.Instance.MasterSource.DeltaTime;
		if (time - noiseTimer <= 0f)
		{
			// A progressive shake fades out linearly towards its end.
			float modifier = noiseProgressive ? (noiseTimer - time) / noiseDuration : 1f;
			Vector3 next = new Vector3(Random.Range(-noiseIntensity, noiseIntensity), Random.Range(-noiseIntensity, noiseIntensity), Random.Range(-noiseIntensity, noiseIntensity)) * modifier;
			noise = Vector3.Lerp(noise, next, Mathf.Min(deltaTime * 3.5f, 1f));
		}
		else
		{
			noise = Vector3.Lerp(noise, Vector3.zero, Mathf.Min(deltaTime * 5f, 1f));
		}
		Place();
	}

	void Place()
	{
		if (vehicle == null)
		{
			return;
		}
		transform.position = vehicle.transform.TransformPoint(sourceOffset + pivotOffset) + noise;
		transform.LookAt(vehicle.transform.TransformPoint(targetOffset));
	}
}
