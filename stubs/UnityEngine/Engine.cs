// Stand-in for the game engine's API: the host side (frame loop, scenes, prefabs, input) that the engine itself would run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public static class Engine
	{
		public static List<string> Logs = new List<string>();
		public static List<string> AnalyticsEvents = new List<string>();
		public static List<string> OpenedUrls = new List<string>();
		public static bool QuitRequested;

		internal enum Phase { None, Start, Fixed, Update, Coroutines, Late, End }
		internal class PendingInvoke { public MonoBehaviour owner; public string method; public double due; public float rate; }
		class Scheduled { public Object obj; public double due; }
		class SceneEntry { public string name; public Action build; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
		internal static readonly List<AsyncOperation> asyncOps = new List<AsyncOperation>();
		static readonly List<Scheduled> destroyQueue = new List<Scheduled>();
		static readonly List<SceneEntry> scenes = new List<SceneEntry>();
		internal static int activeScene = -1;
		static int pendingScene = -1;
		internal static bool buildingAsset;
		internal static bool inFrame;
		internal static Phase phase;
		internal static double time, unscaledTime;
		internal static float deltaTime, unscaledDeltaTime, timeScale = 1, fixedDeltaTime = 0.02f;
		internal static int frameCount;
		static double fixedAccumulator;

		// --- host calls ---
		public static void Reset()
		{
			inFrame = buildingAsset = false; phase = Phase.None;
			foreach (GameObject go in objects.ToArray()) if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
			foreach (GameObject go in objects.ToArray()) DestroyNow(go);
			objects.Clear(); coroutines.Clear(); invokes.Clear(); asyncOps.Clear(); destroyQueue.Clear(); scenes.Clear();
			activeScene = pendingScene = -1;
			Resources.ClearCache();
			PlayerPrefs.Clear();
			Input.Clear();
			time = unscaledTime = 0; deltaTime = unscaledDeltaTime = 0; timeScale = 1; fixedDeltaTime = 0.02f; frameCount = 0; fixedAccumulator = 0;
			Screen.width = 1280; Screen.height = 720; Screen.sleepTimeout = SleepTimeout.SystemSetting;
			Application.runInBackground = false;
			Random.InitState(0);
			EventSystem.current = null;
			Physics.ResetState();
			AudioSource.ResetStatics();
			Logs.Clear(); AnalyticsEvents.Clear(); OpenedUrls.Clear(); QuitRequested = false;
		}

		public static void RegisterScene(string name, Action build) { scenes.Add(new SceneEntry { name = name, build = build }); }

		public static void Frame(float deltaTime = 0.02f)
		{
			inFrame = true;
			try
			{
				frameCount++;
				unscaledDeltaTime = deltaTime; unscaledTime += deltaTime;
				float scaled = deltaTime * timeScale;
				Engine.deltaTime = scaled; time += scaled;
				Input.BeginFrame();
				RunStarts();
				fixedAccumulator += scaled;
				// Every whole fixed step in the accumulated scaled time runs in this frame with no
				// upper bound, unlike Unity, which limits the catch-up with Time.maximumDeltaTime.
				// The 1e-6 slack makes a 0.02 frame at the default step run exactly one step.
				while (fixedDeltaTime > 0 && fixedAccumulator >= fixedDeltaTime - 1e-6)
				{
					fixedAccumulator -= fixedDeltaTime;
					phase = Phase.Fixed;
					Engine.deltaTime = fixedDeltaTime;
					RunStarts();
					phase = Phase.Fixed;
					ForEachScript("FixedUpdate");
					Physics.Simulate(fixedDeltaTime);
					Resume(c => c.wait is WaitForFixedUpdate);
				}
				Engine.deltaTime = scaled;
				RunStarts();
				phase = Phase.Update; ForEachScript("Update");
				phase = Phase.Coroutines; Resume(Ready);
				RunInvokes();
				phase = Phase.Late; ForEachScript("LateUpdate");
				phase = Phase.End; Resume(c => c.wait is WaitForEndOfFrame && frameCount >= c.minFrame);
				foreach (var s in destroyQueue.ToArray())
					if (s.due <= time + 1e-5) { destroyQueue.Remove(s); DestroyNow(s.obj); }
				foreach (var op in asyncOps.ToArray())
				{
					if (frameCount <= op.startFrame) continue;
					// Loading is only simulated. Progress rises by 0.3 on each frame after the one
					// that started it, and the scene loads when progress reaches 0.9, which is on
					// the third such frame (0.3, 0.6, 0.9). In Unity, progress follows the real
					// loading.
					op.progressField = Math.Min(0.9f, op.progressField + 0.3f);
					if (op.progressField >= 0.9f - 1e-4f)
					{
						asyncOps.Remove(op);
						op.complete();
						op.progressField = 1; op.done = true;
					}
				}
				if (pendingScene >= 0) { int s = pendingScene; pendingScene = -1; LoadNow(s); }
			}
			finally { inFrame = false; phase = Phase.None; }
		}

		public static void Run(float seconds, float deltaTime = 0.02f)
		{
			int n = (int)Math.Ceiling(seconds / deltaTime - 1e-4);
			for (int i = 0; i < n; i++) Frame(deltaTime);
		}

		public static GameObject MakePrefab(GameObject go)
		{
			foreach (Transform t in go.GetComponentsInChildren<Transform>(true)) { t.gameObject.isAsset = true; t.gameObject.activeState = false; }
			go.transform.SetParent(null, false);
			go.activeSelfField = true;
			return go;
		}

		public static void Click(GameObject go)
		{
			var data = new PointerEventData(EventSystem.current);
			ExecuteEvents.Execute(go, data, ExecuteEvents.pointerDownHandler);
			ExecuteEvents.Execute(go, data, ExecuteEvents.pointerUpHandler);
			ExecuteEvents.Execute(go, data, ExecuteEvents.pointerClickHandler);
		}
		public static void PressKey(KeyCode key) { Input.press.Add(key); }
		public static void SetKey(KeyCode key, bool held) { if (held) Input.held.Add(key); else Input.held.Remove(key); }
		public static void SetAxis(string name, float value) { Input.axes[name] = value; }
		public static void SetMouseButton(int button, bool held) { SetKey(KeyCode.Mouse0 + button, held); }
		public static void SetAcceleration(Vector3 value) { Input.accelerationField = value; }
		public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }
		public static void AddPersistentListener(UnityEvent ev, UnityAction call) { ev.persistent.Add(call); }
		public static void AddPersistentListener<T0>(UnityEvent<T0> ev, UnityAction<T0> call) { ev.persistent.Add(call); }

		// --- scripts and messages ---
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		/// <summary>A method of that name and parameter count on the type or a base class, any visibility.</summary>
		internal static MethodInfo FindMethod(Type type, string name, int parameters)
		{
			string key = type.AssemblyQualifiedName + ":" + name + ":" + parameters;
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == parameters && !x.IsGenericMethodDefinition);
			return methods[key] = m;
		}
		internal static void Send(MonoBehaviour mb, string message)
		{
			MethodInfo m = FindMethod(mb.GetType(), message, 0);
			if (m != null) Call(mb, m, null);
		}
		/// <summary>Calls a script's method; an exception is logged, as the engine does, and the caller goes on.</summary>
		internal static void Call(Object target, MethodInfo m, object[] args)
		{
			try
			{
				var e = m.Invoke(target, args) as IEnumerator;
				var mb = target as MonoBehaviour;
				if (e != null && mb != null && !mb.destroyed) mb.StartCoroutine(e);
			}
			catch (TargetInvocationException ex)
			{
				Debug.LogError(target.GetType().Name + "." + m.Name + " threw " + ex.InnerException);
			}
		}
		static IEnumerable<MonoBehaviour> Scripts()
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
				if (go.Live) list.AddRange(go.components.OfType<MonoBehaviour>());
			return list;
		}
		static void RunStarts()
		{
			phase = Phase.Start;
			for (bool any = true; any;)
			{
				any = false;
				foreach (var mb in Scripts())
					if (!mb.started && mb.awoken && !mb.destroyed && mb.enabledField && mb.gameObject.Live)
					{
						mb.started = any = true;
						Send(mb, "Start");
					}
			}
		}
		static void ForEachScript(string message)
		{
			foreach (var mb in Scripts())
				if (mb.started && !mb.destroyed && mb.enabledField && mb.gameObject.Live) Send(mb, message);
		}

		// --- coroutines ---
		static bool Ready(Coroutine c)
		{
			object w = c.wait;
			if (w is WaitForFixedUpdate || w is WaitForEndOfFrame) return false;
			if (w is Coroutine) return ((Coroutine)w).done;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			if (frameCount < c.minFrame) return false;
			if (w is WaitForSeconds || w is WaitForSecondsRealtime) return (w is WaitForSeconds ? time : unscaledTime) >= c.until - 1e-5;
			return true;
		}
		static void Resume(Func<Coroutine, bool> ready)
		{
			foreach (var c in coroutines.ToArray())
				if (!c.done && ready(c)) Step(c);
		}
		internal static void Step(Coroutine c)
		{
			if (c.owner.destroyed || !c.owner.gameObject.Live) { c.Stop(); return; }
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception ex)
			{
				c.Stop();
				Debug.LogError(c.owner.GetType().Name + " coroutine threw " + ex);
				return;
			}
			if (c.done) return;
			if (!more)
			{
				c.Stop();
				foreach (var waiter in coroutines.ToArray()) if (waiter.wait == c && !waiter.done) Step(waiter);
				return;
			}
			object w = c.routine.Current;
			c.minFrame = inFrame && phase == Phase.Fixed ? frameCount : frameCount + 1;
			if (w is WaitForEndOfFrame && inFrame && phase < Phase.End) c.minFrame = frameCount;
			if (w is WaitForSeconds) c.until = time + ((WaitForSeconds)w).seconds;
			if (w is WaitForSecondsRealtime) c.until = unscaledTime + ((WaitForSecondsRealtime)w).waitTime;
			if (w is IEnumerator) w = c.owner.StartCoroutine((IEnumerator)w);
			c.wait = w;
		}

		static void RunInvokes()
		{
			foreach (var inv in invokes.OrderBy(i => i.due).ToArray())
			{
				if (!invokes.Contains(inv) || inv.due > time + 1e-5) continue;
				if (inv.owner.destroyed) { invokes.Remove(inv); continue; }
				if (inv.rate < 0) invokes.Remove(inv); else inv.due += inv.rate;
				MethodInfo m = FindMethod(inv.owner.GetType(), inv.method, 0);
				if (m == null) Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
				else Call(inv.owner, m, null);
			}
		}

		// --- destroy ---
		internal static void ScheduleDestroy(Object obj, float delay) { destroyQueue.Add(new Scheduled { obj = obj, due = time + delay }); }
		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.destroyed) return;
			var go = obj as GameObject;
			if (go != null)
			{
				var all = go.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToList();
				foreach (var g in all)
					if (g.activeState)
					{
						g.activeState = false;
						foreach (var mb in g.components.OfType<MonoBehaviour>().ToArray()) mb.Deactivate();
					}
				foreach (var g in all)
					foreach (var mb in g.components.OfType<MonoBehaviour>().ToArray())
						if (mb.awoken && !mb.destroyed) { mb.awoken = false; Send(mb, "OnDestroy"); }
				foreach (var g in all)
				{
					g.destroyed = true;
					foreach (var c in g.components) Forget(c);
					objects.Remove(g);
				}
				if (go.transform.parentField != null) go.transform.parentField.children.Remove(go.transform);
				return;
			}
			var comp = obj as Component;
			// Destroying a Transform is silently ignored here, while Unity logs an error for it.
			if (comp is Transform) return;
			if (comp != null)
			{
				var mb = comp as MonoBehaviour;
				if (mb != null)
				{
					mb.Deactivate();
					if (mb.awoken) Send(mb, "OnDestroy");
				}
				Forget(comp);
				comp.gameObject.components.Remove(comp);
				return;
			}
			obj.destroyed = true;
		}
		static void Forget(Component c)
		{
			c.destroyed = true;
			coroutines.RemoveAll(x => x.owner == (object)c);
			invokes.RemoveAll(x => x.owner == (object)c);
		}

		// --- scenes ---
		internal static int SceneCount { get { return scenes.Count; } }
		internal static string SceneName(int index) { return index >= 0 && index < scenes.Count ? scenes[index].name : ""; }
		internal static int SceneIndex(string name)
		{
			int i = scenes.FindIndex(s => s.name == name);
			if (i < 0) i = scenes.FindIndex(s => s.name.EndsWith("/" + name));
			if (i < 0) Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
			return i;
		}
		internal static bool CheckIndex(int index)
		{
			if (index >= 0 && index < scenes.Count) return true;
			Debug.LogError("Scene with build index: " + index + " couldn't be loaded because it has not been added to the build settings.");
			return false;
		}
		internal static void LoadScene(int index)
		{
			if (inFrame) pendingScene = index;
			else LoadNow(index);
		}
		internal static AsyncOperation LoadSceneAsync(int index)
		{
			var op = new AsyncOperation { startFrame = frameCount };
			op.complete = () => LoadNow(index);
			asyncOps.Add(op);
			return op;
		}
		static void LoadNow(int index)
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parent == null && !go.isAsset && !go.dontDestroy) DestroyNow(go);
			destroyQueue.RemoveAll(s => s.obj.destroyed);
			activeScene = index;
			scenes[index].build();
		}
	}
}
