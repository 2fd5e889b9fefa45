/*
 * Tells each non-trigger collider's object when it enters and leaves the mine field volume.
 */
using UnityEngine;

public class MineField : MonoBehaviour 
{
	void OnTriggerEnter(Collider other) 
	{
		if (other.isTrigger) return;
		other.gameObject.SendMessage("OnEnterMineField");
	}
	
	void OnTriggerExit(Collider other) 
	{
		if (other.isTrigger) return;
		other.gameObject.SendMessage("OnExitMineField");
	}
}
