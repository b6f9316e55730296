/*
 * A click opens a rating dialog; accepting opens the app URL from AppInfo, and declining does
 * nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class RateButton : MonoBehaviour, IPointerClickHandler
{
	public void OnPointerClick (PointerEventData eventData)
	{
		DialogWindow.Show (XLocalization.Get ("Did you like our app?"), Accept, Discard);
	}

	private void Accept ()
	{
		Application.OpenURL (AppInfo.Instance.AppUrl);
	}

	private void Discard ()
	{
	}
}
