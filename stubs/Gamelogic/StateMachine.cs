// Stand-in for the outside library's state machine (Gamelogic.Extensions.StateMachine): states by
// label, each with optional start, update and stop actions.
using System;
using System.Collections.Generic;

namespace Gamelogic.Extensions
{
	public class StateMachine<TLabel>
	{
		readonly Dictionary<TLabel, (Action onStart, Action onUpdate, Action onStop)> states = new Dictionary<TLabel, (Action, Action, Action)>();
		TLabel current;
		bool hasState;

		public void AddState(TLabel label, Action onStart = null, Action onUpdate = null, Action onStop = null)
		{
			states[label] = (onStart, onUpdate, onStop);
		}

		// Stops the old state, stores the new label, then starts it (its start may set another state).
		public TLabel CurrentState
		{
			get { return current; }
			set
			{
				if (hasState) states[current].onStop?.Invoke();
				current = value;
				hasState = true;
				states[value].onStart?.Invoke();
			}
		}

		public void Update()
		{
			if (hasState) states[current].onUpdate?.Invoke();
		}
	}
}
