/*
 * State callbacks for the end camera. On enter, it is placed at local point (4,1,12) of the player
 * and looks at the player, with time slowed to a quarter.
 */
using UnityEngine;

public class EndCamera : MonoBehaviour {
	
	#region References
	public 		GameObject	vehicle;
	#endregion

	protected	Vector3	sourceOffset = new Vector3(0,0,0);
	protected	Vector3	targetOffset;	//source -> current -> target
	
	protected	float	stateEnterTime = -1;	//used by breaktime effects

	#region State callbacks
	public void OnEndCameraEnter(float time)
	{
		Debug.Log ("OnEndCameraEnter");
		gameObject.transform.position = GameObject.FindGameObjectWithTag("Player").transform.TransformPoint(new Vector3(4.0f,1,12));
		gameObject.transform.LookAt(GameObject.FindGameObjectWithTag("Player").transform.position);


		TimeManager.Instance.MasterSource.TimeMultiplier = 0.25f;

		stateEnterTime = TimeManager.Instance.MasterSource.TotalTime;
	}
	
	public void OnEndCameraExec(float time)
	{
		// Once the given time is more than 0.3 past the master TotalTime saved on enter, normal
		// speed returns and the camera stops following the player.
		if (time - stateEnterTime > 0.3f) {

			TimeManager.Instance.MasterSource.TimeMultiplier = 1;
			return;
		}
		gameObject.transform.LookAt(GameObject.FindGameObjectWithTag("Player").transform.position);
	}
	
	public void OnEndCameraExit(float time)
	{
	}
	#endregion
}
