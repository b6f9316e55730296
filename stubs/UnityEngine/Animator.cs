// Stand-in for the game engine's Animator: parameters are kept by name; no animation plays, so root motion is zero.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class RuntimeAnimatorController : Object {
		public RuntimeAnimatorController() { }
	}

	public class Animator : Behaviour {
		public RuntimeAnimatorController runtimeAnimatorController;
		public bool applyRootMotion;
		[NonSerialized] Dictionary<string, object> m_Parameters;

		public Vector3 deltaPosition { get { return Vector3.zero; } }
		public Quaternion deltaRotation { get { return Quaternion.identity; } }

		Dictionary<string, object> Parameters { get { return m_Parameters ?? (m_Parameters = new Dictionary<string, object>()); } }
		T Get<T>(string name) { object v; return Parameters.TryGetValue(name, out v) && v is T ? (T)v : default(T); }

		public void SetBool(string name, bool value) { Parameters[name] = value; }
		public bool GetBool(string name) { return Get<bool>(name); }
		public void SetFloat(string name, float value) { Parameters[name] = value; }
		public float GetFloat(string name) { return Get<float>(name); }
		public void SetInteger(string name, int value) { Parameters[name] = value; }
		public int GetInteger(string name) { return Get<int>(name); }
		/// <summary>A trigger stays set until ResetTrigger (nothing consumes it here); GetBool reads it.</summary>
		public void SetTrigger(string name) { Parameters[name] = true; }
		public void ResetTrigger(string name) { Parameters[name] = false; }
	}
}
