using UnityEngine;

/// <summary>
/// Opens the scene's collection window. Put it on an always-active object so it wakes while the
/// window is hidden.
/// </summary>
public class CollectionUI : MonoBehaviour
{
	public GameObject window;

	private static CollectionUI instance;

	private void Awake ()
	{
		instance = this;
	}

	public static void ShowStatic ()
	{
		if (instance != null)
			instance.window.SetActive (true);
	}
}
