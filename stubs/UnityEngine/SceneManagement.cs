// Stand-in for the game engine's API: scene loading through the scenes the host registered, and Analytics.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		internal int index;
		public string name { get { return Engine.SceneName(index); } }
		public int buildIndex { get { return index; } }
		public bool IsValid() { return index >= 0; }
	}

	public static class SceneManager
	{
		public static int sceneCountInBuildSettings { get { return Engine.SceneCount; } }
		public static Scene GetActiveScene() { return new Scene { index = Engine.activeScene }; }
		public static void LoadScene(int sceneBuildIndex) { if (Engine.CheckIndex(sceneBuildIndex)) Engine.LoadScene(sceneBuildIndex); }
		public static void LoadScene(string sceneName) { int i = Engine.SceneIndex(sceneName); if (i >= 0) Engine.LoadScene(i); }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Engine.CheckIndex(sceneBuildIndex) ? Engine.LoadSceneAsync(sceneBuildIndex) : null; }
		public static AsyncOperation LoadSceneAsync(string sceneName) { int i = Engine.SceneIndex(sceneName); return i >= 0 ? Engine.LoadSceneAsync(i) : null; }
	}
}

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

	public static class Analytics
	{
		public static AnalyticsResult CustomEvent(string customEventName) { return CustomEvent(customEventName, null); }
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			var parts = new List<string>();
			if (eventData != null) foreach (var p in eventData) parts.Add(p.Key + "=" + p.Value);
			Debug.Log("Analytics event " + customEventName + (parts.Count > 0 ? ": " + string.Join(", ", parts) : ""));
			Engine.AnalyticsEvents.Add(customEventName);
			return AnalyticsResult.Ok;
		}
	}
}
