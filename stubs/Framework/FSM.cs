// Stand-in for the racing framework: the generic state machine object (DALTETEC.Core.FSM).
using System.Collections.Generic;

namespace DALTETEC.Core.FSM
{
	// States keyed by TState, each with enter, exec and exit callbacks that get the master clock's time.
	public class Object<TSelf, TState> where TSelf : Object<TSelf, TState>
	{
		public delegate void Function(TSelf self, float time);

		class Callbacks
		{
			public Function enter, exec, exit;
		}

		Dictionary<TState, Callbacks> states = new Dictionary<TState, Callbacks>();
		protected TState state;
		bool entered = false;

		public TState State
		{
			get { return state; }
			set
			{
				// The old state's exit and the new state's enter run at once, in that order.
				Callbacks old;
				if (entered && states.TryGetValue(state, out old))
				{
					old.exit((TSelf)this, Now());
				}
				state = value;
				entered = true;
				Callbacks next;
				if (states.TryGetValue(state, out next))
				{
					next.enter((TSelf)this, Now());
				}
			}
		}

		public void AddState(TState key, Function onEnter, Function onExec, Function onExit)
		{
			Callbacks c = new Callbacks();
			c.enter = onEnter;
			c.exec = onExec;
			c.exit = onExit;
			states[key] = c;
		}

		public void Update()
		{
			Callbacks c;
			if (entered && states.TryGetValue(state, out c))
			{
				c.exec((TSelf)this, Now());
			}
		}

		static float Now()
		{
			return TimeManager.Instance != null ? TimeManager.Instance.MasterSource.TotalTime : 0f;
		}
	}
}
