/*
 * On collision with a collider that has RampEvents, forwards the collision to it as
 * OnRampCollision.
 */
using UnityEngine;

public class RampCollider : MonoBehaviour 
{
	void OnCollisionEnter(Collision collision)
	{
		if (collision.collider.GetComponent<RampEvents>() == null) return;
		collision.collider.SendMessage("OnRampCollision",collision);
	}
}
