// Stand-in for the id.net SDK's ClassFiniteStateMachine: the added states, one of them active; SetState exits the old one and enters the new one at once.
using System;
using System.Collections.Generic;

public class ClassFiniteStateMachine<T> where T : State {
	readonly List<T> m_states = new List<T>();

	public T ActiveState { get; private set; }

	public void AddState(T state) { m_states.Add(state); }

	public void SetState<TState>() where TState : T {
		T next = m_states.Find(s => s.GetType() == typeof(TState));
		if (next == null) throw new InvalidOperationException("No state " + typeof(TState).Name + " was added.");
		if (ActiveState != null) ActiveState.RunExit();
		ActiveState = next;
		next.RunEnter();
	}

	public void UpdateActiveState() { if (ActiveState != null) ActiveState.RunUpdate(); }
}
