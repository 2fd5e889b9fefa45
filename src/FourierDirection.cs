using UnityEngine;

public enum FourierDirection
{
	//	Backward - using -1 for the e value
	//	Forward - using 1 for the e value
	Backward = -1,
	Forward = 1
}
