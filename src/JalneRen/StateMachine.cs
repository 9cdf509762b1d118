using System;

namespace JalneRen
{
	// Handlers are keyed by (event, state); an event with no handler for the current state does nothing.
	public class StateMachine
	{
		private readonly Action[,] _handlers;

		public int state;

		public StateMachine(int nrOfStates, int nrOfEvents)
		{
			_handlers = new Action[nrOfEvents, nrOfStates];
		}

		public void AddEventHandler(int eventId, int stateId, Action handler)
		{
			_handlers[eventId, stateId] = handler;
		}

		public void HandleEvent(int eventId)
		{
			Action handler = _handlers[eventId, state];
			if (handler != null)
			{
				handler();
			}
		}
	}
}
