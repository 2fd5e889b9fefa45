/*
 * Switches the sibling VehiclePhysicsSimple traction between its Awake value and turboTraction,
 * and tracks which one is active.
 */
using UnityEngine;

public class Turbo : MonoBehaviour 
{

	private VehiclePhysicsSimple vehiclePhysics;
	
	private float baseTraction;
	public float turboTraction;
	
	protected bool turboActive = false;
	public bool TurboActive { get { return turboActive; } }
	
	private void StartTurbo()
	{
		turboActive = true;
		vehiclePhysics.traction = turboTraction;
	}
	
	private void EndTurbo()
	{
		turboActive = false;
		vehiclePhysics.traction = baseTraction;
	}
	
	
	// Use this for initialization
	void Awake () 
	{
		vehiclePhysics = transform.GetComponent<VehiclePhysicsSimple>();
		// This value is captured once here, and EndTurbo restores it later.
		baseTraction = vehiclePhysics.traction;
	}
}
