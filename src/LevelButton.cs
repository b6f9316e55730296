/*
 * Same button logic as Level but with a zero-based levelID: level 0 is always unlocked, other
 * levels read their own saved status, and the label shows levelID+1. Releasing the pointer on an
 * unlocked button loads game level levelID through MainMenu.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent (typeof(Button))]
public class LevelButton : MonoBehaviour, IPointerUpHandler
{

	public int levelID = 0;
	public bool unlocked = false;

	public Sprite unlockImage;
	public Sprite lockImage;

	public bool useStars;
	public Image[] stars;

	public Sprite empty;
	public Sprite fill;

	private Text levelLabel;

	private void Start ()
	{
		
		levelLabel = GetComponentInChildren<Text> ();
		GetLevelInfo ();
	}
	
	private void GetLevelInfo ()
	{
		if (levelID > 0)
						unlocked = LevelsManager.GetStatus (levelID);
				else
						unlocked = true;

		levelLabel.text = (levelID+1).ToString ();
		levelLabel.enabled = unlocked;

		if (useStars && unlocked) {
			int stars = LevelsManager.GetProgress (levelID);
			for (int i = 0; i < 3; i++)
				this.stars [i].sprite = i < stars ? fill : empty;
		} else {
			// Locked levels, or grids without stars, hide every star image.
			foreach (Image image in this.stars)
				image.enabled = false;
		}

		GetComponent<Image> ().sprite = unlocked ? unlockImage : lockImage;

	}
	
	public void OnPointerUp (PointerEventData eventData)
	{
        if (unlocked) {
			MainMenu.Instance.LoadLevel (levelID);
		}
	}
}
