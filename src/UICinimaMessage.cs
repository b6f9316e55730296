/*
 * A pause dialog that asks a localized question. Yes requests a rewarded video whose callback
 * restores health and/or stamina according to the flags. It then invokes OnViewCinima, unpauses
 * and destroys the dialog. Exit only unpauses and destroys it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityStandardAssets.Characters.ThirdPerson;

public class UICinimaMessage : MonoBehaviour
{
	public UnityEvent OnViewCinima;
	public bool restoreHealth;
	public bool restoreStamina;

	public Text questionText;

	public void Setup(string text)
	{
		questionText.text = XLocalization.Get(text);
		AppInfo.Instance.Pause = true;
	}
	public void OnClickYes()
	{
		AdsManager.Instance.ShowRewardedVideo(delegate
			{
				// The restore runs only inside the ad callback, and only if both components exist
				// on the player.
				GTAThirdPersonCharacter gTAThirdPersonCharacter = CharParameters_Kostil.inst.GetComponent<UnityStandardAssets.Characters.ThirdPerson.GTAThirdPersonCharacter>();
				CharLife charLife = CharParameters_Kostil.inst.GetComponent<CharLife>();
				if (charLife != null && gTAThirdPersonCharacter != null)
				{
					if (this.restoreHealth)
						charLife.RestoreHealth();
					if (this.restoreStamina)
						gTAThirdPersonCharacter.staminaParam = gTAThirdPersonCharacter.staminaMaxParam;
				}
			}
		);
    // These steps run right after the video is requested, not from its reward callback.
    OnViewCinima.Invoke();
		AppInfo.Instance.Pause = false;
		Destroy(gameObject);
	}
	public void OnClickExit()
	{
		AppInfo.Instance.Pause = false;
		Destroy(gameObject);
	}
}
