using UnityEngine;
using UnityEngine.UI;

public class ShowAdsByBtn : MonoBehaviour {

	// Use this for initialization
	void Start () {
		GetComponent<Button>().onClick.AddListener(Click);
	}

    /// <summary>
    /// Reward is given only from the success callback handed to AdsManager.
    /// </summary>
    void Click()
    {
        AdsManager.Instance.ShowRewardedVideo(ADHandleReplaySuccess);
    }

    void ADHandleReplaySuccess()
    {
        CharParameters_Kostil.inst.Money += 1000;
        // Hides the parent panel so the reward cannot be claimed again from it.
        transform.parent.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update () {
		
	}
}
