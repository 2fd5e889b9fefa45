/*
 * Sends OnRampTrigger and OnRampTriggerExit to objects whose non-trigger collider carries
 * RampEvents, as they enter and leave this volume.
 */
using UnityEngine;

public class RampTrigger : MonoBehaviour
{
	void OnTriggerEnter(Collider other)
	{
		if (other.isTrigger) return;
		
		if (other.GetComponent<RampEvents>() == null) return;
		other.gameObject.SendMessage("OnRampTrigger");
	}
	
	void OnTriggerExit(Collider other)
	{
		if (other.isTrigger) return;
		
		if (other.GetComponent<RampEvents>() == null) return;
		other.gameObject.SendMessage("OnRampTriggerExit");
	}
}
