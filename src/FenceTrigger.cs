/*
 * Reports any non-trigger collider entering to OnFenceCollision on this object and its ancestors.
 */
using UnityEngine;

public class FenceTrigger : MonoBehaviour {
	void OnTriggerEnter(Collider other)
	{
		if (other.isTrigger) return;
		
		gameObject.SendMessageUpwards("OnFenceCollision");
	}
}
