// Stand-in for the sign-in service: registers the e-mail on this device (PlayerPrefs) and calls back success.
using UnityEngine;

public class AppUsers
{
	public delegate void Delegate ();

	private static AppUsers instance;

	public static AppUsers Instance {
		get {
			if (instance == null)
				instance = new AppUsers ();
			return instance;
		}
	}

	public static bool IsRegistered {
		get { return PlayerPrefs.GetInt ("AppUsersRegistered", 0) == 1; }
	}

	/// <summary>
	/// Registration never fails here, so onFail is not called.
	/// </summary>
	public void LoginEmailAndRegisterUser (string email, Delegate onSuccess, Delegate onFail)
	{
		PlayerPrefs.SetString ("AppUsersEmail", email);
		PlayerPrefs.SetInt ("AppUsersRegistered", 1);
		PlayerPrefs.Save ();
		if (onSuccess != null)
			onSuccess ();
	}
}
