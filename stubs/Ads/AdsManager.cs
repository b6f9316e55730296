// Stand-in for the ad network SDK: every ad is there at once, and a rewarded video is always watched to its end.
using UnityEngine;

public class AdsManager
{
	private static AdsManager instance;

	public static AdsManager Instance {
		get {
			if (instance == null)
				instance = new AdsManager ();
			return instance;
		}
	}

	public void ShowInterstitial ()
	{
		Debug.Log ("AdsManager: interstitial shown");
	}

	public void ShowRewardedVideo (System.Action onRewarded)
	{
		Debug.Log ("AdsManager: rewarded video watched to its end");
		if (onRewarded != null)
			onRewarded ();
	}
}
