/*
 * Loads the DialogWindow resource, clones it, localizes the message through XLocalization, stores
 * both handlers and wires the two buttons, then asks UIManager to bring its canvas to the front.
 * Either button takes the dialog off UIManager and destroys it before calling the stored handler,
 * if any.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A question in front of the other windows; either button closes it and then calls its handler.
/// </summary>
public class DialogWindow : MonoBehaviour
{
	public delegate void AcceptHadler ();
	public delegate void DiscardHandler ();

	public Text messageText;
	public Button acceptButton;
	public Button discardButton;

	private AcceptHadler onAccept;
	private DiscardHandler onDiscard;

	public static void Show (string msg, AcceptHadler OnAccept, DiscardHandler OnDiscard)
	{
		DialogWindow dialog = Instantiate (Resources.Load<DialogWindow> ("DialogWindow"));
		dialog.messageText.text = XLocalization.Get (msg);
		dialog.onAccept = OnAccept;
		dialog.onDiscard = OnDiscard;
		dialog.acceptButton.onClick.AddListener (dialog.Accept);
		dialog.discardButton.onClick.AddListener (dialog.Discard);
		UIManager.SetToFront (dialog.GetComponent<Canvas> ());
	}

	void Accept ()
	{
		Close ();
		if (onAccept != null)
			onAccept ();
	}

	void Discard ()
	{
		Close ();
		if (onDiscard != null)
			onDiscard ();
	}

	void Close ()
	{
		// Destroy takes effect at the end of the frame, so the handler still runs after Close.
		UIManager.Remove (GetComponent<Canvas> ());
		Destroy (gameObject);
	}
}
