/*
 * When a Player-tagged collider enters, asks the JetSkiInterface, found by its Interface tag at
 * Start, to create drops.
 */
using UnityEngine;

public class Waterfall : MonoBehaviour 
{
	protected JetSkiInterface jetSkiInterface;
	
	void Start () 
	{
		jetSkiInterface = GameObject.FindGameObjectWithTag("Interface").GetComponent<JetSkiInterface>();
	}
	
	void OnTriggerEnter(Collider other) 
	{
		if (other.isTrigger) return;
		
		if (other.gameObject.tag == "Player") {
			jetSkiInterface.CreateDrops(18,18);				
		}
	}
}
