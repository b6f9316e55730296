// Stand-in for the publisher's ad SDK: never in review, its ads are shown at once and its rewarded video always completes.
using UnityEngine;

public class AMenu
{
	private static AMenu instance;

	public static AMenu mInstance {
		get {
			if (instance == null)
				instance = new AMenu ();
			return instance;
		}
	}

	public bool isReview ()
	{
		return false;
	}

	public void showRateInter (int id)
	{
		Debug.Log ("AMenu: rate interstitial " + id);
	}

	public void showInter ()
	{
		Debug.Log ("AMenu: interstitial shown");
	}

	public void showVedio ()
	{
		Debug.Log ("AMenu: video shown");
	}

	public void gameBegin ()
	{
		Debug.Log ("AMenu: game begins");
	}

	/// <summary>
	/// The reward revives the player, as the SDK's callback does.
	/// </summary>
	public void showRewardDialog ()
	{
		AdsManager.Instance.ShowRewardedVideo (GameMenu.Instance.PlayerReviveSuccess);
	}
}
