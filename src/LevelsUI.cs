/*
 * Builds the level grid from LevelButton clones with zero-based IDs and 1-based names. It reads
 * LevelsManager's static count and star setting, so with no earlier LevelsManager.Start the count
 * is 0 and no buttons appear.
 */
using UnityEngine;

public class LevelsUI : MonoBehaviour
{
	public bool customLevelsGrid = false;

	public LevelButton buttonPrefab;
	public GameObject container;

	private void Awake ()
	{
		
	}

	private void Start ()
	{
		if (!customLevelsGrid)
			SetupGrid ();
	}

	private void SetupGrid ()
	{
		buttonPrefab.useStars = LevelsManager.UseStars;
		for (int i = 0; i < LevelsManager.LevelsCount; i++)
		{
			LevelButton button = Instantiate (buttonPrefab); 
			button.transform.SetParent (container.transform,false); 
			button.transform.localScale = Vector3.one; 
			button.name = "level" + (i+1).ToString (); 
			button.levelID = i; 
		}
	}
}
