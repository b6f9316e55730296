// Stand-in for the game engine's API: MonoBehaviour, ScriptableObject, coroutines, yield instructions and attributes.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Imitates the engine's script, coroutine, timed-invoke and attribute types, with lifecycle
	/// messages, coroutines and pending invokes kept in Engine's shared lists.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, enableSent;

		/// <summary>The object became (or is) active: Awake once, then OnEnable when enabled.</summary>
		internal void Activate()
		{
			if (!awoken) { awoken = true; Engine.Send(this, "Awake"); }
			if (!destroyed && enabledField && !enableSent && gameObject.activeState) { enableSent = true; Engine.Send(this, "OnEnable"); }
		}
		internal void SendDisable()
		{
			if (enableSent) { enableSent = false; Engine.Send(this, "OnDisable"); }
		}
		/// <summary>The object became inactive: OnDisable, and its coroutines stop.</summary>
		internal void Deactivate()
		{
			SendDisable();
			StopAllCoroutines();
		}

		public static void print(object message) { Debug.Log(message); }

		// --- coroutines ---
		public Coroutine StartCoroutine(IEnumerator routine) { return Begin(routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Engine.FindMethod(GetType(), methodName, 1) ?? Engine.FindMethod(GetType(), methodName, 0);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			var e = m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null) as IEnumerator;
			return e == null ? null : Begin(e, methodName);
		}
		Coroutine Begin(IEnumerator routine, string methodName)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (!gameObject.Live)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = this, routine = routine, methodName = methodName };
			Engine.coroutines.Add(co);
			Engine.Step(co);
			return co;
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
		public void StopCoroutine(IEnumerator routine)
		{
			foreach (var c in Engine.coroutines.ToArray()) if (c.owner == (object)this && c.routine == routine) c.Stop();
		}
		public void StopCoroutine(string methodName)
		{
			foreach (var c in Engine.coroutines.ToArray()) if (c.owner == (object)this && c.methodName == methodName) c.Stop();
		}
		public void StopAllCoroutines()
		{
			foreach (var c in Engine.coroutines.ToArray()) if (c.owner == (object)this) c.Stop();
		}

		// --- invoke ---
		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1); }
		/// <summary>
		/// The repeat rate is not checked, so a zero or negative rate is accepted here, unlike
		/// Unity's InvokeRepeating, which throws for a rate at or below a tiny positive limit.
		/// </summary>
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.invokes.Add(new Engine.PendingInvoke { owner = this, method = methodName, due = Engine.time + time, rate = repeatRate });
		}
		public void CancelInvoke() { Engine.invokes.RemoveAll(i => i.owner == (object)this); }
		public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => i.owner == (object)this && i.method == methodName); }
		public bool IsInvoking() { return Engine.invokes.Any(i => i.owner == (object)this); }
		public bool IsInvoking(string methodName) { return Engine.invokes.Any(i => i.owner == (object)this && i.method == methodName); }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(Type type) { return Create(type, true); }
		internal static ScriptableObject Create(Type type, bool wake)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			Serialization.Fill(so);
			if (wake) Wake(so);
			return so;
		}
		internal static void Wake(ScriptableObject so)
		{
			foreach (string m in new[] { "Awake", "OnEnable" })
			{
				MethodInfo mi = Engine.FindMethod(so.GetType(), m, 0);
				if (mi != null) Engine.Call(so, mi, null);
			}
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done;
		internal object wait;
		internal double until;
		internal int minFrame;
		internal void Stop() { done = true; Engine.coroutines.Remove(this); }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	/// <summary>
	/// A plain class in this stub, not a CustomYieldInstruction with keepWaiting as in Unity, so it
	/// offers only waitTime.
	/// </summary>
	public class WaitForSecondsRealtime
	{
		public float waitTime { get; set; }
		public WaitForSecondsRealtime(float time) { waitTime = time; }
	}
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// <summary>
	/// Unity's public completed event, allowSceneActivation and priority are absent here, and
	/// completion is only an internal callback.
	/// </summary>
	public class AsyncOperation : YieldInstruction
	{
		internal float progressField;
		internal bool done;
		internal int startFrame;
		internal Action complete;
		public bool isDone { get { return done; } }
		public float progress { get { return progressField; } }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
	}
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ContextMenu : Attribute { public readonly string menuItem; public ContextMenu(string itemName) { menuItem = itemName; } }
}
