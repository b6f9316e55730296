// Stand-in for the game engine's API: Application, Screen, Debug and their enums.
using System;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// Platform, isPlaying and reachability are fixed values here, unlike Unity, which reports the
	/// real ones.
	/// </summary>
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		static string dataPath;
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static bool isPlaying { get { return true; } }
		public static bool runInBackground { get; set; }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static int levelCount { get { return Engine.SceneCount; } }
		/// <summary>A folder beside the running program, so each program (the example, the tests) keeps its own saves.</summary>
		public static string persistentDataPath
		{
			get
			{
				if (dataPath == null)
				{
					dataPath = Path.Combine(AppContext.BaseDirectory, "persistent");
					Directory.CreateDirectory(dataPath);
				}
				return dataPath;
			}
		}
		/// <summary>
		/// Quit only sets a flag and OpenURL only records the link, whereas Unity exits the player
		/// and opens the link.
		/// </summary>
		public static void Quit() { Engine.QuitRequested = true; }
		public static void OpenURL(string url) { Engine.OpenedUrls.Add(url); }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 1280;
		public static int height { get; internal set; } = 720;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class Debug
	{
		static void Write(string kind, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			Engine.Logs.Add(text);
			Console.WriteLine(kind + text);
		}
		public static void Log(object message) { Write("", message); }
		public static void Log(object message, Object context) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true) { }
	}
}
