// Stand-in for NGUI's EventDelegate: a target MonoBehaviour and the name of a method with no parameters to call on it.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class EventDelegate {
	public MonoBehaviour target;
	public string methodName;

	public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }

	// Calls the method, public or private; what it throws is logged, as Unity logs a failed message.
	public bool Execute() {
		if (!target) return false;
		MethodInfo m = null;
		for (System.Type t = target.GetType(); t != null && m == null; t = t.BaseType)
			m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
				.FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == 0);
		if (m == null) { Debug.LogError("EventDelegate: " + target.GetType().Name + "." + methodName + " not found"); return false; }
		try { m.Invoke(target, null); } catch (TargetInvocationException e) { Messages.LogException(e.InnerException); }
		return true;
	}

	public static void Execute(List<EventDelegate> list) {
		if (list == null) return;
		foreach (EventDelegate d in list.ToList()) d?.Execute();
	}
}
