// Stand-in for the social network service: a post is only written to the log.
using UnityEngine;

public class Sharing
{
	private static Sharing instance;

	public static Sharing Instance {
		get {
			if (instance == null)
				instance = new Sharing ();
			return instance;
		}
	}

	public void FBShare (string text)
	{
		Debug.Log ("Sharing: " + text);
	}
}
