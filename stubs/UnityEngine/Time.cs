// Stand-in for the game engine's API: Time, driven by the host's frames.
namespace UnityEngine
{
	public static class Time
	{
		public static float time { get { return (float)Engine.time; } }
		public static float deltaTime { get { return Engine.deltaTime; } }
		public static float unscaledTime { get { return (float)Engine.unscaledTime; } }
		public static float unscaledDeltaTime { get { return Engine.unscaledDeltaTime; } }
		public static float fixedDeltaTime { get { return Engine.fixedDeltaTime; } set { Engine.fixedDeltaTime = value; } }
		public static float timeScale
		{
			get { return Engine.timeScale; }
			set { if (value < 0) Debug.LogError("Time.timeScale can't be negative"); else Engine.timeScale = value; }
		}
		public static float realtimeSinceStartup { get { return (float)Engine.unscaledTime; } }
		public static int frameCount { get { return Engine.frameCount; } }
	}
}
