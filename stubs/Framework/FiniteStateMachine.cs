// Stand-in for the racing framework: the state machine behaviour (FiniteStateMachine and its FSMObject).
using UnityEngine;

public class FiniteStateMachine : MonoBehaviour
{
	public class FSMObject : DALTETEC.Core.FSM.Object<FSMObject, int>
	{
		public FSMObject()
		{
			// No state yet: a value no real state uses.
			state = int.MinValue;
		}
	}

	// Optional: state i sends On<Name>Enter/Exec/Exit(float time) to this object.
	public string[] stateNames;
	public int startState;

	protected FSMObject fsmObject = new FSMObject();

	public int State
	{
		get { return fsmObject.State; }
		set { fsmObject.State = value; }
	}

	void Awake()
	{
		if (stateNames == null)
		{
			return;
		}
		for (int i = 0; i < stateNames.Length; i++)
		{
			string prefix = "On" + stateNames[i];
			fsmObject.AddState(i,
				delegate (FSMObject self, float time) { gameObject.SendMessage(prefix + "Enter", time, SendMessageOptions.DontRequireReceiver); },
				delegate (FSMObject self, float time) { gameObject.SendMessage(prefix + "Exec", time, SendMessageOptions.DontRequireReceiver); },
				delegate (FSMObject self, float time) { gameObject.SendMessage(prefix + "Exit", time, SendMessageOptions.DontRequireReceiver); });
		}
	}

	void Start()
	{
		// Named states begin in startState, unless a state was already set.
		if (stateNames != null && stateNames.Length > 0 && fsmObject.State == int.MinValue)
		{
			fsmObject.State = startState;
		}
	}

	void Update()
	{
		fsmObject.Update();
	}
}
