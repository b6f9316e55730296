/*
 * Runs the in-game menu as a small state machine. ChangeState records the State, shows the panel
 * for it and pauses the app in every state except Normal. OnEnd is the entry point when a round
 * finishes: it stores the result, unlocks the next level on a win and adds rewards. It then either
 * offers a replay or, after endDelay seconds, shows the end panel. A replay success moves to
 * ReplayDone, spends one replay and raises OnReplaySuccess, and the buttons, the Escape key and
 * the debug keys all route into these same transitions.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameMenu : MonoBehaviour
{

	public static GameMenu Instance;
	public GameObject gamePanel;
	public GameObject pausePanel;
	public GameObject endPanel;
	public GameObject userPanel;
	public GameObject loadingPanel;
	public GameObject replayRequestPanel;
	public GameObject replayDonePanel;
	public GameObject FacebookLoginButton;
	public GameObject RewardedVideoButton;

	public Text finalLabel;
	public float endDelay=3f;

	private int gold;
	private int xp;
	private int progress;

	private bool won = false;
	private bool ending = false;
	
	/// <summary>
	/// Replays allowed per round; Start copies it into replaysAmount, and each replay success
	/// lowers that by one.
	/// </summary>
	public int addReplaysAmount=0;
	private int replaysAmount;

	public bool debug=false;

	public delegate void ReplaySuccessDelegate ();
	/// <summary>
	/// Raised after a replay succeeds, once the state is ReplayDone and a replay has been spent.
	/// </summary>
	public event ReplaySuccessDelegate OnReplaySuccess;



	/// <summary>
	/// Change this only through ChangeState, so the panels and the pause flag stay in step with it.
	/// </summary>
	public State state;
	public int Gold{ get {return gold;}}
	public int XP{ get {return xp;}}
	public int Progress{ get {return progress;}}
	public bool Won{ get {return won;} private set{won=value;}}

	private Canvas canvas;
	
	public enum State
	{
		Normal,
		Pause,
		Complete,
		Loading,
		ReplayRequest,
		ReplayDone,
		Sharing
	}
	


	private void Awake()
	{
		Instance = this;
		canvas = GetComponent<Canvas> ();
	}
	
	/// <summary>
	/// Forces the Normal state so the game panel shows and the app is unpaused, then brings this
	/// canvas to the front.
	/// </summary>
	private void Start ()
	{
		ChangeState (State.Normal);

		replaysAmount = addReplaysAmount;
		UIManager.SetToFront (canvas);

		MediatorUnityAnalytics.LoadGameScene (AchievementsManager.CurrentLvl, AchievementsManager.CurrentGold);

		Debug.LogError ("GameMenu - Start");
		AMenu.mInstance.gameBegin ();
	}

	private void Update ()
	{
		// Escape is handled only while this canvas is the top window; from ReplayRequest it goes
		// straight to Complete, without the interstitial that OnBack shows.
		if (UIManager.isTopWindow (canvas) && Input.GetKeyDown (KeyCode.Escape))
			switch (state) {
			case State.Pause:
				OnBack ();
				break;
			case State.Normal:
				OnPause ();
				break;
			case State.ReplayRequest:
				ChangeState (State.Complete);
				break;
			case State.Complete:
				OnMenu ();
				break;
			default:
				break;
			}

		// Debug keys simulate round endings: F1 to F4 are wins with growing gold, XP and progress,
		// and F5 is a loss.
		if (debug) {
			if (Input.GetKeyDown (KeyCode.F1)) { OnEnd (true, 0, 0, -1);}
			if (Input.GetKeyDown (KeyCode.F2)) { OnEnd (true, 1000, 0, -1);}
			if (Input.GetKeyDown (KeyCode.F3)) { OnEnd (true, 1000, 1000, -1);}
			if (Input.GetKeyDown (KeyCode.F4)) { OnEnd (true, 1000, 1000, 3);}
			if (Input.GetKeyDown (KeyCode.F5)) { OnEnd (false, 0, 0, -1);}
		}
		
	}

	/// <summary>
	/// CurrentLevel is zero-based, so with LevelsCount 10 the last level is 9.
	/// </summary>
	public bool IsLastLevel {
		get { return LevelsManager.CurrentLevel == LevelsManager.LevelsCount - 1; }
	}





	public void OnPause ()
	{
		AMenu.mInstance.showRateInter (6);
		ChangeState (State.Pause);


		MediatorUnityAnalytics.ClickButton ("onPause");


		if ((AdsManager.Instance != null)) {
			AdsManager.Instance.ShowInterstitial ();
		}
	}

	public void OnBack ()
	{
		MediatorUnityAnalytics.ClickButton ("onBack");

		// Back from the replay offer declines it: an interstitial may show and the end panel
		// opens; from any other state the game resumes.
		if (state == State.ReplayRequest) {

			if ((AdsManager.Instance != null)) {
				AdsManager.Instance.ShowInterstitial ();
			}
			ChangeState (State.Complete);
		} else {

			ChangeState (State.Normal);
		}
	}

	public void OnRestart ()
	{
		
		MediatorUnityAnalytics.ClickButton ("onRestart");

		// LoadGameLevel adds one to reach the scene index, so the same level reloads; the load
		// does not change state, so the check below sees the state the button was pressed in.
		LevelsManager.LoadGameLevel (LevelsManager.CurrentLevel);

		if (state == State.ReplayRequest && (AdsManager.Instance != null)) {
			AdsManager.Instance.ShowInterstitial ();
		}
	}

	public void OnNextLevel ()
	{
		if (!IsLastLevel) {
			LevelsManager.LoadGameLevel (LevelsManager.CurrentLevel + 1);
		}
	}

	public void OnMenu ()
	{
		
		MediatorUnityAnalytics.ClickButton ("onMenu");

		// The scene-name overload leaves the stored level index unchanged.
		LevelsManager.LoadLevel ("Menu");

		if (state == State.ReplayRequest && (AdsManager.Instance != null)) {
			AdsManager.Instance.ShowInterstitial ();
		}
		ChangeState (State.Loading);
	}


	public void FBButton_OnClick ()
	{
		MediatorUnityAnalytics.ClickButton ("FBButton_onClick");
	}


	public void RVButton_OnClick ()
	{
        AMenu.mInstance.showRewardDialog();
		MediatorUnityAnalytics.ClickButton ("RVButton_onClick");
	}

	/// <summary>
	/// Same steps as PlayerReviveSuccess; the RewardedVideoShowed flag it sets is read by OnEnd
	/// when deciding on a later replay offer.
	/// </summary>
	private void ADHandleReplaySuccess ()
	{
		
		ChangeState (State.ReplayDone);
		replaysAmount--;
		if (OnReplaySuccess != null)
			OnReplaySuccess ();
		UserProfile.RewardedVideoShowed = true;
	}

	/// <summary>
	/// Like the video path, but instead of flagging the video as shown it posts a localized share
	/// text with the app URL.
	/// </summary>
	private void FBHandleReplaySuccess ()
	{
		
		ChangeState (State.ReplayDone);
		replaysAmount--;
		if (OnReplaySuccess != null)
			OnReplaySuccess ();
		Sharing.Instance.FBShare (XLocalization.Get (string.Format ("I play this cool game. {0} #mobilegames ", AppInfo.Instance.AppUrl)));
	}


	public void AchievementsButton ()
	{
		
		MediatorUnityAnalytics.ClickButton ("AchievementsOpen");
	}

	/// <summary>
	/// Each panel is active only for its own state, except that Normal shows both the game and user
	/// panels and Sharing shows none.
	/// </summary>
	private void ChangeState (State state)
	{
		this.state = state;
		gamePanel.SetActive (state == State.Normal);
		pausePanel.SetActive (state == State.Pause);
		endPanel.SetActive (state == State.Complete);
		userPanel.SetActive (state == State.Normal);
		loadingPanel.SetActive (state == State.Loading);
		replayRequestPanel.SetActive (state == State.ReplayRequest);
		replayDonePanel.SetActive (state == State.ReplayDone);
		AppInfo.Instance.Pause = (state != State.Normal);

		switch (state) {
			case State.Normal:
				break;

			case State.Pause:
				break;

			case State.Complete:
				break;

			case State.Loading:
				break;

			case State.ReplayDone:
				break;

			case State.ReplayRequest:
				// The replay offer shows the login button only to unregistered users and the video
				// button only outside the pro version.
				FacebookLoginButton.SetActive (!AppUsers.IsRegistered);
				RewardedVideoButton.SetActive (!AppInfo.Instance.proVersion);
				break;

			default:
				break;
		}
	}



	public void OnEnd (bool _won, int goldAward = 0, int xpAward = 0, int progress = -1)
	{
		// Guards against ending twice; once the end is under way or Complete, further calls keep the first result.
		if (state == State.Complete || ending)
			return;
		
		gold = goldAward;
		xp = xpAward;
		this.won = _won;
		this.progress = progress;

				// A win unlocks the next level: winning game level 0 sets levelStatus1, the key
				// LevelButton with levelID 1 (labelled 2) reads.
				if (won) {
						LevelsManager.SetStatus (LevelsManager.CurrentLevel+1, true);
				} 
        
		
		// Rewards are added before the replay check, so a round that is then replayed still keeps
		// them.
		AchievementsManager.AddGold (goldAward);
		AchievementsManager.AddXP (xpAward);
		
		MediatorUnityAnalytics.PlayerDied (AchievementsManager.CurrentLvl);
		
		
		
		// A loss with replays left offers a replay unless the video was already shown and the user
		// is registered; a registered user who has watched a video goes straight to the end panel.
		if ((replaysAmount > 0) && !_won)
		{
			if (!UserProfile.RewardedVideoShowed || !AppUsers.IsRegistered)
			{
				ChangeState(State.ReplayRequest); return;
			}
		}

		// Setting ending blocks further OnEnd calls during the delay before Complete.
		ending = true;
		StartCoroutine (WaitForEndGame(_won));
	}
	
	
	private IEnumerator WaitForEndGame (bool won)
	{
		// After endDelay seconds the end panel opens, followed by an interstitial when an
		// AdsManager exists.
		yield return new WaitForSeconds (endDelay);
		ChangeState (State.Complete);
		if ((AdsManager.Instance != null))
		{
			AdsManager.Instance.ShowInterstitial ();
		}
	}


	public void ShareButton_OnClick ()
	{
	}
	
	
	public void PlayerReviveSuccess ()
	{
		ChangeState (State.ReplayDone);
		replaysAmount--;
		if (OnReplaySuccess != null)
			OnReplaySuccess ();
		UserProfile.RewardedVideoShowed = true;
	}
	
}
