using UnityEngine;

/// <summary>
/// Opens the scene's shop window (the panel with the ShopBuyKnife buttons that CloseMagazeBtn
/// hides). Put it on an always-active object so it wakes while the window is hidden.
/// </summary>
public class ShopUI : MonoBehaviour
{
	public GameObject window;

	private static ShopUI instance;

	private void Awake ()
	{
		instance = this;
	}

	public static void Show ()
	{
		if (instance != null)
			instance.window.SetActive (true);
	}
}
