/*
 * A table of handlers by event and state: HandleEvent runs the one registered for the current
 * state, if any. The handlers set the next state themselves.
 */
using System;

public class StateMachine {
	private Action[,] _handlers;
	private int _state;

	public StateMachine(int nrOfStates, int nrOfEvents) {
		_handlers = new Action[nrOfEvents, nrOfStates];
	}

	public void AddEventHandler(int eventId, int state, Action handler) {
		_handlers[eventId, state] = handler;
	}

	public void HandleEvent(int eventId) {
		Action handler = _handlers[eventId, _state];

		if (handler != null) {
			handler();
		}
	}

	public int state { get { return _state; } set { _state = value; } }
}
