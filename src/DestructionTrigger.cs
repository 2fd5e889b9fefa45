/*
 * Forwards a human player's non-trigger collider entering this volume to TriggerEnter on this
 * object and its ancestors, then notifies the vehicle itself.
 */
using UnityEngine;


public class DestructionTrigger : MonoBehaviour {
	void OnTriggerEnter(Collider other)
	{
		if (other.isTrigger) return;
		
		PlayerController playerController = other.GetComponent<PlayerController>();

		if(playerController == null) return;
		
		if(playerController.IsHumanPlayer == false) return;
		
		gameObject.SendMessageUpwards("TriggerEnter");
		other.gameObject.SendMessage("OnDestructionTrigger");
	}
}
