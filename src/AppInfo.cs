using UnityEngine;

/// <summary>
/// The app's settings, created on first use and kept across scenes.
/// </summary>
public class AppInfo : MonoBehaviour
{
	private static AppInfo instance;

	public static AppInfo Instance {
		get {
			if (instance == null) {
				instance = new GameObject ("AppInfo").AddComponent<AppInfo> ();
				DontDestroyOnLoad (instance.gameObject);
			}
			return instance;
		}
	}

	public string AppUrl = "https://example.com/app";
	public string FacebookPublicUrl = "https://example.com/community";
	public string AccountUrl = "https://example.com/developer";

	/// <summary>
	/// Set when the paid version is bought; nothing here sells it.
	/// </summary>
	public bool proVersion = false;

	/// <summary>
	/// A paused game stands still: time scale 0, and 1 again when unpaused.
	/// </summary>
	public bool Pause {
		get { return Time.timeScale == 0; }
		set { Time.timeScale = value ? 0 : 1; }
	}
}
