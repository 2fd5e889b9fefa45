/*
 * Marks a respawn spot in the editor with a green sphere of radius 1.5.
 */
using UnityEngine;

public class RespawnPoint : MonoBehaviour 
{
	void OnDrawGizmos() 
	{
		Gizmos.color = Color.green;
		Gizmos.DrawSphere(transform.position, 1.5f);
	}
}
