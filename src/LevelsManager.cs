/*
 * Keeps level data in statics shared across scenes: settings copied in Start, the scene index
 * being loaded, and per-level unlock and star values in PlayerPrefs. Scene index 0 is the menu and
 * game level n lives at index n+1, so LoadGameLevel adds one and CurrentLevel subtracts it. Every
 * load hands its AsyncOperation to a new LevelLoadingProgress object for the loading text.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelsManager : MonoBehaviour
{
	public bool hasLevels;
	public bool onlyOneLvlsScene = false;
	private static bool OnlyOneLvlsScene;
	public static bool HasLevels;

	public int levelsCount;
	public static int LevelsCount;

	public bool customLevelsGrid = false;
	public bool useStars = false;
	public static bool UseStars;

	public Level buttonPrefab;
	public GameObject container;

	private static int currentLevel;
	// Zero-based game level being played; game level 0 is scene "Level1".
	public static int CurrentLevel { get { return currentLevel - 1; } }
	private static LevelsManager inst;
	
	private void Start ()
	{
		inst = this;
		LevelsCount = levelsCount;
		HasLevels = hasLevels;
		
		// Each level needs its own scene after the menu, so with 10 scenes in the build at most 9
		// levels are kept.
		if (!onlyOneLvlsScene && LevelsCount > SceneManager.sceneCountInBuildSettings-1) {
			Debug.LogError ("ERROR: 'LevelsCount > Application.levelCount + 1'");
			LevelsCount = levelsCount = SceneManager.sceneCountInBuildSettings - 1;
		}
			
		OnlyOneLvlsScene = onlyOneLvlsScene;
		
		UseStars = useStars;
		
		if (!customLevelsGrid)
			SetupGrid ();
	}

	private void SetupGrid ()
	{
		// Set on the prefab before cloning so every copy carries the same star setting; clones get
		// 1-based IDs.
		buttonPrefab.useStars = useStars;
		for (int i = 1; i <= levelsCount; i++)
		{
			Level button = Instantiate (buttonPrefab); 
			button.transform.SetParent (container.transform,false); 
			button.transform.localScale = Vector3.one; 
			button.name = "level" + i.ToString (); 
			button.levelID = i; 
		}
	}
	
	public static bool GetStatus (int levelID)
	{
		string key = "levelStatus" + levelID.ToString ();
		
		// Unlock status is stored as the string true or false; a missing key counts as locked.
		if (PlayerPrefs.GetString (key, "false") == "true")
			return true;
		else
			return false;
	}
	
	public static int GetProgress (int levelID)
	{
		string key = "levelProgress" + levelID.ToString ();
		
		return PlayerPrefs.GetInt (key, 0);
	}
	
	public static void SetStatus (int levelID, bool unlocked)
	{
		string value = unlocked ? "true" : "false";
		PlayerPrefs.SetString ("levelStatus" + levelID, value);
		PlayerPrefs.Save ();
	}
	
	public static void SetProgress (int levelID, int progress)
	{
		PlayerPrefs.SetInt ("levelProgress" + levelID.ToString (), progress);
		PlayerPrefs.Save ();
	}
	
	public static int GetCurrentLevel ()
	{
		// In single-scene mode the scene name carries no level number, so the stored index is
		// returned.
		if (OnlyOneLvlsScene)
			return currentLevel;
		
		int ID;
		// Takes the level number from the scene name after its first five characters, so "Level12"
		// gives 12; a name that does not parse, or is shorter, gives 0.
		string name = SceneManager.GetActiveScene().name;
		Int32.TryParse (name.Substring (Math.Min (5, name.Length)), out ID);
		return ID;
	}

	public static void LoadLevel (int level_index)
		{
			currentLevel = level_index;

			AsyncOperation async;

			if (level_index == 0)  {	//Menu
					async = SceneManager.LoadSceneAsync (0);
			} else  {
					// In single-scene mode every level loads Level1, and only currentLevel tells
					// the levels apart.
					if (OnlyOneLvlsScene)
						async = SceneManager.LoadSceneAsync ("Level1");
					else {
						async = SceneManager.LoadSceneAsync ("Level" + level_index);
					}
				}

			TrackLoading (async);
		}

	public static void LoadGameLevel (int level)
	{
		LoadLevel (level + 1);
	}

	public static void LoadLevel (string sceneName)
	{
		TrackLoading (SceneManager.LoadSceneAsync (sceneName));
	}

	private static void TrackLoading (AsyncOperation async)
	{
			LevelLoadingProgress.async = async;
        
			// The tracker object lives in the current scene, so the single-mode load removes it
			// when the new scene replaces it.
			GameObject go = new GameObject();
			go.AddComponent<LevelLoadingProgress>();

	}
}
