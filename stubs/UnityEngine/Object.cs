// Stand-in for the game engine's API: the base Object (names, ids, null-when-destroyed, Instantiate, Destroy, Find).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Imitates the engine's base Object, where a destroyed object compares equal to null.
	/// Instantiate clones a GameObject tree through one map, so that references between the cloned
	/// objects are redirected to the copies. The Serialization helper fills and copies fields by
	/// the serializer's rules.
	/// </summary>
	public class Object
	{
		static int nextId;
		readonly int id = --nextId;
		string _name = "";
		internal bool destroyed;

		public virtual string name { get { return _name; } set { _name = value ?? ""; } }
		public int GetInstanceID() { return id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && destroyed; }
		public override int GetHashCode() { return id; }

		static bool Alive(Object o) { return (object)o != null && !o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool la = Alive(a), lb = Alive(b);
			return la && lb ? ReferenceEquals(a, b) : la == lb;
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return Alive(o); }

		// --- Instantiate ---
		public static Object Instantiate(Object original) { return Clone(original, null, false, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, null, false, new Pose(position, rotation)); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Clone(original, parent, true, new Pose(position, rotation)); }
		public static Object Instantiate(Object original, Transform parent) { return Clone(original, parent, false, null); }
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Clone(original, parent, instantiateInWorldSpace, null); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, false, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, null, false, new Pose(position, rotation)); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Clone(original, parent, true, new Pose(position, rotation)); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, false, null); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Clone(original, parent, worldPositionStays, null); }

		class Pose { public Vector3 p; public Quaternion r; public Pose(Vector3 p, Quaternion r) { this.p = p; this.r = r; } }

		static Object Clone(Object original, Transform parent, bool worldStays, Pose pose)
		{
			if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is ScriptableObject)
			{
				var so = (ScriptableObject)ScriptableObject.CreateInstance(original.GetType());
				Serialization.CopyFields(original, so, new Dictionary<Object, Object>(), false);
				so.name = original.name + "(Clone)";
				return so;
			}
			GameObject srcGo = original is GameObject ? (GameObject)original : original is Component ? ((Component)original).gameObject : null;
			// Anything other than a GameObject, a component or a ScriptableObject throws here, so
			// a Material or Mesh cannot be instantiated in this stub, unlike Unity, which clones
			// them.
			if (srcGo == null) throw new ArgumentException("Cannot instantiate " + original.GetType().Name);
			var map = new Dictionary<Object, Object>();
			GameObject root = CloneTree(srcGo, map);
			foreach (var pair in map)
				if (pair.Key is Component && !(pair.Key is Transform))
					Serialization.CopyFields(pair.Key, pair.Value, map, !(pair.Key is MonoBehaviour));
			foreach (var pair in map)
				if (pair.Value is MonoBehaviour) Serialization.Fill(pair.Value);
			root.name = srcGo.name + "(Clone)";
			Transform t = root.transform, st = srcGo.transform;
			t.localScale = st.localScale;
			if (pose != null) { t.position = pose.p; t.rotation = pose.r; }
			else { t.position = st.position; t.rotation = st.rotation; }
			if (parent != null)
			{
				if (pose != null || worldStays) t.SetParent(parent, true);
				else { Vector3 lp = st.localPosition; Quaternion lr = st.localRotation; t.SetParent(parent, false); t.localPosition = lp; t.localRotation = lr; }
			}
			foreach (var o in map.Values) { var g = o as GameObject; if (g != null) g.isAsset = false; }
			root.RefreshActive();
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name, src.transform is RectTransform, true);
			go.tag = src.tag; go.layer = src.layer; go.activeSelfField = src.activeSelfField;
			map[src] = go; map[src.transform] = go.transform;
			go.transform.CopyLocal(src.transform);
			foreach (var c in src.components)
				if (!(c is Transform) && !c.destroyed)
					map[c] = go.AddComponentRaw(c.GetType());
			foreach (Transform child in src.transform.children.ToArray())
				CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
			return go;
		}

		// --- Destroy ---
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (!Alive(obj)) return;
			if (obj is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
			Engine.ScheduleDestroy(obj, t);
		}
		public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
		/// <summary>
		/// The allowDestroyingAssets flag is ignored and assets are destroyed like scene objects,
		/// unlike Unity, which refuses to destroy an asset unless the flag is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { Engine.DestroyNow(obj); }

		// --- Find ---
		public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
		public static Object FindObjectOfType(Type type) { Object[] all = FindObjectsOfType(type); return all.Length > 0 ? all[0] : null; }
		public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }
		/// <summary>
		/// Only live, non-asset GameObjects active in the hierarchy and their components are
		/// searched, so a ScriptableObject made with CreateInstance is never found here, unlike
		/// Unity, which returns it.
		/// </summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in Engine.objects.ToArray())
			{
				if (go.destroyed || go.isAsset || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components)
					if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
			}
			Array arr = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
			return (Object[])arr;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is GameObject ? (GameObject)target : target is Component ? ((Component)target).gameObject : null;
			// For a child object, the root of its hierarchy is marked, so its whole tree is kept.
			// Unity instead warns and ignores an object that is not a root.
			if (go != null) go.transform.root.gameObject.dontDestroy = true;
		}
	}

	/// <summary>The serializer's rules: which fields are kept, never-null filling and deep copies.</summary>
	static class Serialization
	{
		static readonly Dictionary<(Type, bool), FieldInfo[]> cache = new Dictionary<(Type, bool), FieldInfo[]>();

		/// <summary>Serialized fields (scripts, [Serializable] classes) or, with all, every instance field but [NonSerialized].</summary>
		internal static FieldInfo[] Fields(Type type, bool all)
		{
			var key = (type, all);
			FieldInfo[] r;
			if (cache.TryGetValue(key, out r)) return r;
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (all || f.IsPublic || f.IsDefined(typeof(SerializeField), true)) list.Add(f);
				}
			return cache[key] = list.ToArray();
		}

		internal static bool IsSerializableClass(Type t)
		{
			if (!t.IsClass || t.IsAbstract || typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t) || t == typeof(string)) return false;
			if (typeof(Events.UnityEventBase).IsAssignableFrom(t)) return true;
			return t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System") && !t.IsGenericType;
		}
		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		internal static object New(Type t)
		{
			return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
		}

		/// <summary>Makes serialized fields never null: "" for strings, empty arrays and lists, new [Serializable] instances.</summary>
		internal static void Fill(object obj) { Fill(obj, 0); }
		static void Fill(object obj, int depth)
		{
			if (depth > 7) return;
			foreach (var f in Fields(obj.GetType(), false))
			{
				object v = f.GetValue(obj), nv = Filled(v, f.FieldType, depth);
				if (!ReferenceEquals(v, nv)) f.SetValue(obj, nv);
			}
		}
		static object Filled(object v, Type t, int depth)
		{
			if (t == typeof(string)) return v ?? "";
			if (t.IsArray && t.GetArrayRank() == 1 && t == t.GetElementType().MakeArrayType())
			{
				var arr = (Array)v ?? Array.CreateInstance(t.GetElementType(), 0);
				for (int i = 0; i < arr.Length; i++) arr.SetValue(Filled(arr.GetValue(i), t.GetElementType(), depth + 1), i);
				return arr;
			}
			if (IsList(t))
			{
				var list = (IList)v ?? (IList)Activator.CreateInstance(t);
				Type et = t.GetGenericArguments()[0];
				for (int i = 0; i < list.Count; i++) { object e = list[i], ne = Filled(e, et, depth + 1); if (!ReferenceEquals(e, ne)) list[i] = ne; }
				return list;
			}
			if (IsSerializableClass(t))
			{
				if (v == null) v = New(t);
				Fill(v, depth + 1);
			}
			return v;
		}

		/// <summary>Copies fields from src to dst (same type), deep for lists/arrays/serializable classes, remapping references.</summary>
		internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, bool all)
		{
			foreach (var f in Fields(src.GetType(), all))
				f.SetValue(dst, Copy(f.GetValue(src), f.FieldType, map, all, f.GetValue(dst)));
			var b = src as Behaviour;
			if (b != null && !all) ((Behaviour)dst).enabledField = b.enabledField;
		}

		static object Copy(object v, Type t, Dictionary<Object, Object> map, bool all, object current)
		{
			if (v == null) return null;
			var o = v as Object;
			if (o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			if (t.IsValueType || v is string) return v;
			if (v is Array)
			{
				var a = (Array)v;
				if (a.Rank != 1) return all ? a.Clone() : current;
				var r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(Copy(a.GetValue(i), a.GetType().GetElementType(), map, all, null), i);
				return r;
			}
			if (IsList(v.GetType()))
			{
				var l = (IList)Activator.CreateInstance(v.GetType());
				Type et = v.GetType().GetGenericArguments()[0];
				foreach (var e in (IList)v) l.Add(Copy(e, et, map, all, null));
				return l;
			}
			var ev = v as Events.UnityEventBase;
			if (ev != null)
			{
				var ne = (Events.UnityEventBase)New(v.GetType());
				CopyFields(v, ne, map, false);
				ne.persistent.Clear();
				foreach (var d in ev.persistent)
				{
					Object target = d.Target as Object, mt;
					ne.persistent.Add(target != null && map.TryGetValue(target, out mt) ? Delegate.CreateDelegate(d.GetType(), mt, d.Method) : d);
				}
				return ne;
			}
			if (IsSerializableClass(v.GetType()))
			{
				object n = New(v.GetType());
				CopyFields(v, n, map, false);
				return n;
			}
			return all ? v : current;
		}
	}
}
