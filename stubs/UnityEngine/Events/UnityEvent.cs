// Stands in for UnityEngine.Events: UnityEvent and UnityAction; the persistent calls a prefab wired, then runtime listeners, in order.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public abstract class UnityEventBase
	{
		readonly List<(Object target, MethodInfo method)> persistent = new List<(Object, MethodInfo)>();
		internal void AddPersistentCall(Object target, MethodInfo method) { persistent.Add((target, method)); }
		internal UnityEventBase CopyFor(Func<Object, Object> remap)
		{
			var copy = (UnityEventBase)Activator.CreateInstance(GetType());
			foreach (var (target, method) in persistent) copy.AddPersistentCall(remap(target), method);
			return copy;
		}
		protected void InvokePersistent(params object[] args)
		{
			// A persistent call gets the event's argument or none; Unity can also pass a fixed
			// argument set in the Inspector, which this stub does not hold.
			foreach (var (target, method) in persistent) method.Invoke(target, method.GetParameters().Length == 0 ? null : args);
		}
	}

	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void RemoveListener(UnityAction call) { listeners.Remove(call); }
		public void Invoke() { InvokePersistent(); foreach (var l in listeners.ToArray()) l(); }
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
		public void Invoke(T0 arg0) { InvokePersistent(arg0); foreach (var l in listeners.ToArray()) l(arg0); }
	}
}
