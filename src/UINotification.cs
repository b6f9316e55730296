using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A message put in front of the other windows for some seconds of real time, so it also goes while
/// the game is paused.
/// </summary>
public class UINotification : MonoBehaviour
{
	public Text messageText;

	private System.Action onHide;

	/// <summary>
	/// The title, when given, is the first line; localize looks both up through XLocalization.
	/// </summary>
	public static void ShowNotification (string title, string message, float seconds, bool localize, System.Action onHide, UINotificationParameters parameters)
	{
		if (localize) {
			title = string.IsNullOrEmpty (title) ? title : XLocalization.Get (title);
			message = XLocalization.Get (message);
		}

		UINotification notification = Instantiate (Resources.Load<UINotification> (parameters.view));
		notification.messageText.text = string.IsNullOrEmpty (title) ? message : title + "\n" + message;
		notification.onHide = onHide;
		UIManager.SetToFront (notification.GetComponent<Canvas> ());
		notification.StartCoroutine (notification.Hide (seconds));
	}

	IEnumerator Hide (float seconds)
	{
		yield return new WaitForSecondsRealtime (seconds);

		UIManager.Remove (GetComponent<Canvas> ());
		Destroy (gameObject);
		if (onHide != null)
			onHide ();
	}
}
