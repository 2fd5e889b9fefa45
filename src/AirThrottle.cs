/*
 * Maps player axes to throttle and steering; throttle never falls below 0.75, so the vehicle
 * always moves forward.
 */
using UnityEngine;
using DALTETEC.Math;

public class AirThrottle : VehicleInputs {

	#region Properties

	public override float Throttle
	{		
		
		get {
			//always go forw!
			return Mathf.Max(0.75f, Input.GetAxis("Vertical") * 0.90f);
			
		}
	}
    public override float Steering
    {
        get
        {
            float steer = Input.GetAxis("Horizontal")*0.5f;
			// Full input 1 is halved to 0.5, then raised to the power 0.55 to give about 0.68; the
			// sign is restored for left turns.
			if(steer>=0)
				return DALTETECMath.Pow(steer, 0.55f);
			return -DALTETECMath.Pow(-steer, 0.55f);

        }
    }
	#endregion

	#region Functions

	private void SetAIEnabled(bool flag)
	{
		enabled = !flag;
	}
	
	
	private void DisableInputs()				//theese are called when player dies...
	{
		enabled = false;
	}

	#endregion
}
