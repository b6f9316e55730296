using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the open windows' canvases in order; the last one set to front is on top and drawn last.
/// </summary>
public static class UIManager
{
	private static List<Canvas> windows = new List<Canvas> ();

	public static void SetToFront (Canvas canvas)
	{
		Remove (canvas);
		if (canvas == null)
			return;

		windows.Add (canvas);
		for (int i = 0; i < windows.Count; i++)
			windows [i].sortingOrder = i;
	}

	/// <summary>
	/// Destroyed windows are dropped first, so the one under a closed window is on top again.
	/// </summary>
	public static bool isTopWindow (Canvas canvas)
	{
		Remove (null);
		return windows.Count > 0 && windows [windows.Count - 1] == canvas;
	}

	public static void Remove (Canvas canvas)
	{
		windows.Remove (canvas);
		windows.RemoveAll (window => window == null);
	}
}
