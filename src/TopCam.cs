/*
 * Each exec call places the camera height units straight above the vehicle and aims it at the
 * vehicle. The up and down arrow keys change that height by one unit per call.
 */
using UnityEngine;

public class TopCam : MonoBehaviour 
{
	public GameObject vehicle;
	
	protected Vector3 targetOffset;
	protected Vector3 sourceOffset = new Vector3(0f, 0f, 0f);
	
	public float height = 30f;

	public void OnTopCamEnter(float time) 
	{
		Debug.Log("OnTopCamEnter");
	}
	
	public void OnTopCamExec (float time) 
	{
		if (Input.GetKey(KeyCode.UpArrow))
		{
			height++;	
		}
		
		if (Input.GetKey(KeyCode.DownArrow))
		{
			height--;	
		}
		
		
		transform.position = vehicle.transform.position + new Vector3(0, height, 0);
		transform.LookAt(vehicle.transform.position, SBS.Math.SBSVector3.up);
	}
	
	public void OnTopCamExit(float time) 
	{
		Debug.Log("OnTopCamExit");
	}
}
