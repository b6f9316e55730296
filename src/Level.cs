/*
 * Drives one level button in a grid whose levelID starts at 1. At Start it hooks the click, reads
 * the unlock status and star count saved under the previous zero-based index, and picks the
 * sprites. A click on an unlocked button loads game level levelID-1 through MainMenu.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof(Button))]
public class Level : MonoBehaviour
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
		GetComponent<Button> ().onClick.AddListener (() => {
			OnClick ();
		});

		levelLabel = GetComponentInChildren<Text> ();
		GetLevelInfo ();
	}
	
	private void GetLevelInfo ()
	{
		if (levelID > 1)
						unlocked = LevelsManager.GetStatus (levelID - 1);
				else
						unlocked = true;

		levelLabel.text = levelID.ToString ();
		levelLabel.enabled = unlocked;

		if (useStars && unlocked) {
			// Fills the first stars entries and empties the rest, so 2 gives fill, fill, empty;
			// the array needs at least three images.
			int stars = LevelsManager.GetProgress (levelID - 1);
			for (int i = 0; i < 3; i++)
				this.stars [i].sprite = i < stars ? fill : empty;
		} else {
			foreach (Image image in this.stars)
				image.enabled = false;
		}

		GetComponent<Image> ().sprite = unlocked ? unlockImage : lockImage;
	}
	
	private void OnClick ()
	{
		if (unlocked) {
			MainMenu.Instance.LoadLevel (levelID - 1);
		}
	}
}
