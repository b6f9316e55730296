// Stand-in for the game engine's API: UnityEvent and UnityAction.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

	/// <summary>Listeners wired in the scene (persistent, host-side) and added at run time; both are invoked.</summary>
	[Serializable]
	public abstract class UnityEventBase
	{
		[NonSerialized] internal List<Delegate> persistent = new List<Delegate>();
		[NonSerialized] internal List<Delegate> runtime = new List<Delegate>();
		public int GetPersistentEventCount() { return persistent.Count; }
		public void RemoveAllListeners() { runtime.Clear(); }
		protected void Add(Delegate d) { runtime.Add(d); }
		protected void Remove(Delegate d)
		{
			// Only the last matching listener is removed here, while Unity removes every runtime
			// listener with the same target and method.
			int i = runtime.FindLastIndex(x => x.Equals(d));
			if (i >= 0) runtime.RemoveAt(i);
		}
		protected IEnumerable<T> Calls<T>() where T : class
		{
			var all = new List<Delegate>(persistent);
			all.AddRange(runtime);
			foreach (Delegate d in all) yield return d as T;
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { Add(call); }
		public void RemoveListener(UnityAction call) { Remove(call); }
		public void Invoke() { foreach (var c in Calls<UnityAction>()) c(); }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { Add(call); }
		public void RemoveListener(UnityAction<T0> call) { Remove(call); }
		public void Invoke(T0 arg0) { foreach (var c in Calls<UnityAction<T0>>()) c(arg0); }
	}

	[Serializable]
	public class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) { Add(call); }
		public void RemoveListener(UnityAction<T0, T1> call) { Remove(call); }
		public void Invoke(T0 arg0, T1 arg1) { foreach (var c in Calls<UnityAction<T0, T1>>()) c(arg0, arg1); }
	}

	[Serializable]
	public class UnityEvent<T0, T1, T2> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1, T2> call) { Add(call); }
		public void RemoveListener(UnityAction<T0, T1, T2> call) { Remove(call); }
		public void Invoke(T0 arg0, T1 arg1, T2 arg2) { foreach (var c in Calls<UnityAction<T0, T1, T2>>()) c(arg0, arg1, arg2); }
	}
}
