using UnityEngine;

/// <summary>
/// The game's sound volume setting, 0..1, kept in PlayerPrefs; 1 until set.
/// </summary>
public static class MSound
{
	public static float volume {
		get { return PlayerPrefs.GetFloat ("MSoundVolume", 1f); }
		set { PlayerPrefs.SetFloat ("MSoundVolume", value); }
	}
}
