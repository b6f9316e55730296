// Stand-in for the game engine's API: GameObject, Component and Behaviour.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfField = true;
		/// <summary>Outside the scene (prefab asset or being built): no life cycle, not found.</summary>
		internal bool isAsset;
		internal bool dontDestroy;
		/// <summary>Whether the life cycle has treated this object as active.</summary>
		internal bool activeState;
		string _tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false, Engine.buildingAsset) { }
		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components) AddComponent(t);
		}
		internal GameObject(string name, bool rect, bool asset)
		{
			this.name = name;
			isAsset = asset;
			Transform t = rect ? new RectTransform() : new Transform();
			t.gameObject = this;
			components.Add(t);
			Engine.objects.Add(this);
			activeState = Live;
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is accepted here, and null becomes Untagged, while Unity throws when the tag
		/// is not defined in the project's tag list.
		/// </summary>
		public string tag { get { return _tag; } set { _tag = value ?? "Untagged"; } }
		/// <summary>
		/// An undefined tag just compares false here, while Unity also logs an error for it.
		/// </summary>
		public bool CompareTag(string tag) { return _tag == tag; }
		/// <summary>
		/// Any int is kept here, while Unity accepts only layers 0 to 31 and logs an error for any
		/// other value.
		/// </summary>
		public int layer { get; set; }
		public bool activeSelf { get { return activeSelfField; } }
		public bool activeInHierarchy { get { return activeSelfField && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		internal bool Live { get { return !destroyed && !isAsset && activeInHierarchy; } }

		public void SetActive(bool value)
		{
			// A destroyed object returns quietly here, while Unity throws a
			// MissingReferenceException.
			if (destroyed || activeSelfField == value) return;
			activeSelfField = value;
			RefreshActive();
		}

		/// <summary>Sends Awake/OnEnable or OnDisable down the hierarchy where the active state changed.</summary>
		internal void RefreshActive()
		{
			if (destroyed) return;
			bool now = Live;
			if (now != activeState)
			{
				activeState = now;
				foreach (var mb in components.OfType<MonoBehaviour>().ToArray())
				{
					if (mb.destroyed) continue;
					if (now) { if (activeState) mb.Activate(); }
					else mb.Deactivate();
				}
			}
			foreach (Transform c in transform.children.ToArray()) c.gameObject.RefreshActive();
		}

		// --- components ---
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type r in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (r != null && !r.IsAbstract && !typeof(Transform).IsAssignableFrom(r) && GetComponent(r) == null) AddComponent(r);
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type == typeof(RectTransform)) MakeRect();
				return transform;
			}
			if (UI.Graphic.NeedsRect(type)) MakeRect();
			Component c = AddComponentRaw(type);
			var mb = c as MonoBehaviour;
			if (mb != null)
			{
				Serialization.Fill(mb);
				if (Live && activeState) mb.Activate();
			}
			return c;
		}
		internal Component AddComponentRaw(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			return c;
		}
		void MakeRect()
		{
			if (transform is RectTransform) return;
			Transform old = transform;
			var rt = new RectTransform();
			rt.gameObject = this;
			rt.CopyLocal(old);
			rt.parentField = old.parentField;
			if (old.parentField != null) old.parentField.children[old.parentField.children.IndexOf(old)] = rt;
			rt.children.AddRange(old.children);
			foreach (Transform c in rt.children) c.parentField = rt;
			old.children.Clear();
			old.destroyed = true;
			components[0] = rt;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }
		public Component[] GetComponents(Type type) { return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }

		void Collect(Type type, bool includeInactive, List<Component> into, bool firstOnly)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) { into.Add(c); if (firstOnly) return; }
			foreach (Transform t in transform.children.ToArray())
			{
				if (firstOnly && into.Count > 0) return;
				t.gameObject.Collect(type, includeInactive, into, firstOnly);
			}
		}
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			var l = new List<Component>(); Collect(type, includeInactive, l, true);
			return l.FirstOrDefault();
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var l = new List<Component>(); Collect(typeof(T), includeInactive, l, false);
			return l.Cast<T>().ToArray();
		}
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			var l = new List<Component>(); Collect(type, includeInactive, l, false);
			return l.ToArray();
		}
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
		public Component GetComponentInParent(Type type)
		{
			for (Transform t = transform; t != null; t = t.parent)
				if (t.gameObject.activeInHierarchy) { Component c = t.gameObject.GetComponent(type); if (c != null) return c; }
			return null;
		}

		// --- messages ---
		public void SendMessage(string methodName) { SendMessage(methodName, null); }
		public void SendMessage(string methodName, object value)
		{
			if (!Live) return;
			if (!Deliver(methodName, value, true)) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		/// <summary>Calls the method (one parameter or none, any visibility) on every script of this object, enabled or not.</summary>
		internal void SendMessageToAll(string methodName, object arg) { Deliver(methodName, arg, false); }
		bool Deliver(string methodName, object arg, bool onlyLive)
		{
			bool any = false;
			foreach (var mb in components.OfType<MonoBehaviour>().ToArray())
			{
				if (mb.destroyed) continue;
				MethodInfo m = Engine.FindMethod(mb.GetType(), methodName, 1) ?? Engine.FindMethod(mb.GetType(), methodName, 0);
				if (m == null) continue;
				any = true;
				Engine.Call(mb, m, m.GetParameters().Length == 1 ? new[] { arg } : null);
			}
			return any;
		}

		// --- find ---
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.objects.ToArray())
			{
				if (!go.Live) continue;
				if (name.Contains("/"))
				{
					string p = name.TrimStart('/');
					int i = p.IndexOf('/');
					if (go.transform.parent == null && go.name == p.Substring(0, i))
					{
						Transform t = go.transform.Find(p.Substring(i + 1));
						if (t != null && t.gameObject.Live) return t.gameObject;
					}
				}
				else if (go.name == name) return go;
			}
			return null;
		}
		/// <summary>
		/// An undefined tag gives null here and an empty array from FindGameObjectsWithTag, while
		/// Unity throws a UnityException for both.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.objects.Where(g => g.Live && g.tag == tag).ToArray(); }
	}

	public class Component : Object
	{
		internal GameObject gameObjectField;
		public GameObject gameObject { get { return gameObjectField; } internal set { gameObjectField = value; } }
		public Transform transform { get { return gameObjectField.transform; } }
		public override string name { get { return gameObjectField.name; } set { gameObjectField.name = value; } }
		public string tag { get { return gameObjectField.tag; } set { gameObjectField.tag = value; } }
		public bool CompareTag(string tag) { return gameObjectField.CompareTag(tag); }
		public T GetComponent<T>() { return gameObjectField.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObjectField.GetComponent(type); }
		public T[] GetComponents<T>() { return gameObjectField.GetComponents<T>(); }
		public Component[] GetComponents(Type type) { return gameObjectField.GetComponents(type); }
		public T GetComponentInChildren<T>() { return gameObjectField.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return gameObjectField.GetComponentInChildren<T>(includeInactive); }
		public Component GetComponentInChildren(Type type) { return gameObjectField.GetComponentInChildren(type); }
		public T[] GetComponentsInChildren<T>() { return gameObjectField.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObjectField.GetComponentsInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return gameObjectField.GetComponentsInChildren(type, includeInactive); }
		public T GetComponentInParent<T>() { return gameObjectField.GetComponentInParent<T>(); }
		public Component GetComponentInParent(Type type) { return gameObjectField.GetComponentInParent(type); }
	}

	public class Behaviour : Component
	{
		internal bool enabledField = true;
		public bool enabled
		{
			get { return enabledField; }
			set
			{
				if (enabledField == value) return;
				enabledField = value;
				var mb = this as MonoBehaviour;
				if (mb != null && !destroyed && gameObject.activeState) { if (value) mb.Activate(); else mb.SendDisable(); }
			}
		}
		public bool isActiveAndEnabled { get { return enabledField && !destroyed && gameObject.Live; } }
	}
}
