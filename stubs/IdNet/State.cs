// Stand-in for the id.net SDK's State: the base of a state, with optional enter, update and exit callbacks, run by ClassFiniteStateMachine.
using System;

public class State {
	readonly Action m_enter, m_update, m_exit;

	protected State(Action enter, Action update, Action exit) { m_enter = enter; m_update = update; m_exit = exit; }

	protected virtual void Enter() { if (m_enter != null) m_enter(); }
	protected virtual void Update() { if (m_update != null) m_update(); }
	protected virtual void Exit() { if (m_exit != null) m_exit(); }

	internal void RunEnter() { Enter(); }
	internal void RunUpdate() { Update(); }
	internal void RunExit() { Exit(); }
}
