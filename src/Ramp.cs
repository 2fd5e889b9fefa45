using UnityEngine;

/// <summary>
/// Marker component whose methods are empty; OnExplosion accepts the message and does nothing.
/// </summary>
public class Ramp : MonoBehaviour 
{
	// Use this for initialization
	void Awake ()
	{
	}
	
	// Use this for initialization
	void Start () 
	{

	}
	
	public void OnExplosion() 
	{

	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
