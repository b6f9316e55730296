/*
 * Runs the main menu as a state machine in which ChangeState shows exactly one panel per state.
 * Start hides the desktop-only exit button elsewhere, points the link buttons at app URLs and
 * calls Loading. Loading shows the init panel and, unless a no-internet notice is due, leaves it
 * at once through BackButton. BackButton is both the Escape handler and the way out of each state,
 * and level choices end in LoadLevel, which shows the loading panel.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{

	public enum State
	{
		Init,
		Social,
		Email,
		Menu,
		Settings,
		Levels,
		Loading,
		Exit
	}


	public GameObject initPanel;
	public GameObject mainPanel;
	public GameObject settingsPanel;
	public GameObject levelsPanel;
	public GameObject exitPanel;
	public GameObject loadingPanel;
	public GameObject socialPanel;
	public GameObject emailPanel;

	public GameObject facebookButtonH;
	public GameObject facebookButtonV;

	public GameObject soldedexButton;
	public GameObject shopButton;

	public Button exitButton;

	public bool tutorial = false;
	public bool requireInternet = false;
	public bool login = false;
	public Text notify;
	public GameObject confirmButton;

	public InputField emailInputField;

	/// <summary>
	/// Static, so the no-internet notice appears at most once per app run; socialPanelShowed
	/// likewise limits the social panel to once per run.
	/// </summary>
	private static bool noInternetWindowShowed = false;
	private static bool socialPanelShowed;

	public OpenURL followUsButton;
	public OpenURL moreAppsButton;

	public State state;

	public static MainMenu Instance;
	private Canvas canvas;

	/// <summary>
	/// Saved across runs; it stays false until the social panel is first left, so that first exit
	/// shows no interstitial.
	/// </summary>
	private static bool ShowDiscardADS {
		get{ return PlayerPrefs.GetInt ("ShowDiscardADS", 0) == 1; }
		set{ PlayerPrefs.SetInt ("ShowDiscardADS", value ? 1 : 0); }
	}

	private void Awake ()
	{
		Instance = this;
		Languages.Init ();

		canvas = GetComponent<Canvas> ();
	}

	private void Start ()
	{
		
		shopButton.SetActive(Shop.Instance.useShop);
		
		AppInfo.Instance.Pause = false;
		UIManager.SetToFront (GetComponent<Canvas> ());

		Loading ();
		// The exit button shows only on Windows, macOS and Linux players.
		exitButton.gameObject.SetActive (
			Application.platform == RuntimePlatform.WindowsPlayer 
			|| Application.platform == RuntimePlatform.OSXPlayer
		    || Application.platform == RuntimePlatform.LinuxPlayer);
		followUsButton.URL = AppInfo.Instance.FacebookPublicUrl;
		moreAppsButton.URL = AppInfo.Instance.AccountUrl;
	}

	private void Update ()
	{
		// While this canvas is on top, the app is unpaused every frame and Escape maps to
		// BackButton.
		if (UIManager.isTopWindow (canvas)) {
			AppInfo.Instance.Pause = false;
			if (Input.GetKeyDown (KeyCode.Escape)) {
				BackButton ();
			}
		}
	}

	private void Loading ()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Application.runInBackground = true;
		AppInfo.Instance.Pause = false;

		initPanel.SetActive (true);
		mainPanel.SetActive (false);
		settingsPanel.SetActive (false);
		levelsPanel.SetActive (false);
		exitPanel.SetActive (false);

		notify.text = XLocalization.Get ("Loading");
		confirmButton.SetActive (false);

		// The notice replaces the loading text and shows the confirm button instead of calling
		// BackButton.
		if (requireInternet && Application.internetReachability == NetworkReachability.NotReachable && !noInternetWindowShowed) {
			notify.text = XLocalization.Get ("WifiConnectionRequire");
			confirmButton.SetActive (true);
			noInternetWindowShowed = true;
		} else
			BackButton ();
	}

	public void PlayButton ()
	{
		MediatorUnityAnalytics.ClickButton ("play_button");
		// With a levels grid the player picks a level; otherwise game level 0, scene Level1,
		// starts at once.
		if (LevelsManager.HasLevels) {
			state = State.Levels;
			LevelsButton ();
		} else
			LoadLevel (0);
	}

	/// <summary>
	/// id is zero-based: Level passes levelID-1 and LevelButton passes levelID.
	/// </summary>
	public void LoadLevel (int id)
	{
		ChangeState (State.Loading);
		LevelsManager.LoadGameLevel (id);
	}

	public void LevelsButton ()
	{
		ChangeState (State.Levels);
	}

	public void SettingsButton ()
	{
		MediatorUnityAnalytics.ClickButton ("setting_button");
		ChangeState (State.Settings);
	}
	
	public void AchievementsButton ()
	{
		MediatorUnityAnalytics.ClickButton ("achievements_button");
	}


	public void ExitButton ()
	{
		MediatorUnityAnalytics.ClickButton ("exit_button");
		Application.Quit ();
	}

	public void BackButton ()
	{
		MediatorUnityAnalytics.ClickButton ("back_button");
		
		switch (state) {
			case State.Init:
				// Init goes to the social panel only when login is required, the user is
				// unregistered and the panel has not yet shown this run.
				if (!login || AppUsers.IsRegistered || socialPanelShowed)
					ChangeState (State.Menu);
				else
					ChangeState (State.Social);
				break;
			case State.Social:
				ChangeState (State.Menu);
				if (AdsManager.Instance != null && ShowDiscardADS) {
					AdsManager.Instance.ShowInterstitial ();
				}
				ShowDiscardADS = true;
				break;
			case State.Email:
				ChangeState (State.Social);
				break;
			// Back from the menu opens the exit panel rather than quitting; Loading has no case,
			// so Escape does nothing while a level loads.
			case State.Menu:
				ChangeState (State.Exit);
				break;
			case State.Levels:
				ChangeState (State.Menu);
				break;
			case State.Settings:
				ChangeState (State.Menu);
				break;
			case State.Exit:
				ChangeState (State.Menu);
				break;
		}
		

	}

	private void ChangeState (State state)
	{
		this.state = state;
		initPanel.SetActive (state == State.Init);
		mainPanel.SetActive (state == State.Menu);
		settingsPanel.SetActive (state == State.Settings);
		levelsPanel.SetActive (state == State.Levels);
		exitPanel.SetActive (state == State.Exit);
		loadingPanel.SetActive (state == State.Loading);
		socialPanel.SetActive (state == State.Social);
		emailPanel.SetActive (state == State.Email);

		switch (state) {

			case State.Init:
				break;

			case State.Social:
				socialPanelShowed = true;
				break;

			case State.Email:
				break;

			case State.Menu:
				break;

			case State.Levels:
				break;

			case State.Settings:
				break;

			case State.Exit:
				break;
		}
	}



	public void FBButton_OnClick ()
	{
		
		MediatorUnityAnalytics.ClickButton ("FBButton_OnClick");
	}

	public void EmailButton_OnClick ()
	{
		ChangeState (State.Email);
	}
	
	public void ConfirmEmailButton_OnClick ()
	{
		string email = emailInputField.text;
        RegexUtilities re = new RegexUtilities ();
		// An invalid address is reported by overwriting the input field text; a valid one
		// registers the user, and success returns to the menu.
		if (re.IsValidEmail (email)) {
			AppUsers.Instance.LoginEmailAndRegisterUser (email, new AppUsers.Delegate (EmailHandleSuccess), null);
		} else {
			emailInputField.text = "Invalid e-mail...";
		}
	}

	/// <summary>
	/// Returns to the menu and posts a share text with the app URL.
	/// </summary>
	private void FBHandleSuccess ()
	{
		
		ChangeState (State.Menu);
		Sharing.Instance.FBShare (string.Format ("I play this cool game. {0} #mobilegames ", AppInfo.Instance.AppUrl));
	}

	private void EmailHandleSuccess ()
	{
		ChangeState (State.Menu);
	}

	public void SOLDEDEXButton_OnClick ()
	{
		LevelsManager.LoadLevel ("SOLDEDEX");

	}

	public void ShopButton_OnClick ()
	{
		ShopUI.Show ();
		Debug.LogError("调用了... MainMenu.ShopButton_OnClick()");
	}
	
	public void LeaderboardButton_OnClick ()
	{		
		MediatorUnityAnalytics.ClickButton ("LeaderboardButton_OnClick");
		Debug.LogError("调用了... MainMenu.LeaderboardButton_OnClick()");
	}


	public void VKButton_OnClick ()
	{
		Debug.LogError("调用了... MainMenu.VKButton_OnClick()");
	}

	public void CollectionButton_OnClick()
	{
		CollectionUI.ShowStatic();
		Debug.LogError("调用了... MainMenu.CollectionButton_OnClick()");
	}

}
