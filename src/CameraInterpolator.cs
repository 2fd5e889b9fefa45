/*
 * Keeps the camera height between 0.5 and 100 every frame. After StartInterpolation, it blends
 * from a saved pose toward wherever the transform sits when LateUpdate runs, over 1/interpSpeed of
 * master time.
 */
using UnityEngine;

public class CameraInterpolator : MonoBehaviour {

	private Vector3 startPosition;
	private Quaternion startRotation;
	private float interpSpeed;
	/// <summary>
	/// A negative value means idle, so LateUpdate returns right after the height clamp.
	/// </summary>
	private float lerpTime = -1;

	public void StartInterpolation(Vector3 _startPosition, Quaternion _startRotation, float _interpSpeed)
	{
		startPosition = _startPosition;
		startRotation = _startRotation;
		lerpTime = 0;
		interpSpeed = _interpSpeed;
	}

	private void ResetRace()
	{
		lerpTime = -1;
	}

	#region Mono
	void LateUpdate()
	{
		Vector3 correctedPos = new Vector3(gameObject.transform.position.x, Mathf.Clamp(gameObject.transform.position.y, 0.5f, 100),  gameObject.transform.position.z);
		gameObject.transform.position = correctedPos;
		if (lerpTime < 0)
			return;

		float deltaTime = TimeManager.Instance.MasterSource.DeltaTime;
		lerpTime += deltaTime * interpSpeed;
		lerpTime = Mathf.Clamp(lerpTime, 0, 1);
		transform.rotation = Quaternion.Lerp(startRotation, transform.rotation, lerpTime);		
		transform.position = Vector3.Lerp(startPosition,transform.position, lerpTime);

		// Once the blend completes, it goes back to idle until the next StartInterpolation call.
		if(lerpTime >= 1)
			lerpTime = -1;

	}
	#endregion
}
