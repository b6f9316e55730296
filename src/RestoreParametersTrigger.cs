/*
 * When the player's root enters this trigger, it offers a restore through a dialog, at most once
 * per _limitTime seconds. Accepting calls AMenu's video, restores health and/or stamina according
 * to the flags with an analytics event for each, and completes a quest. Cancelling shows an
 * interstitial.
 */
using UnityEngine;

public class RestoreParametersTrigger : MonoBehaviour {

  /// <summary>
  /// Zero means the trigger has never fired, so the first entry always opens the dialog.
  /// </summary>
  private float _lastTime = 0.0f;
  [SerializeField]
  private bool _restoreHealth;
	[SerializeField]
	private bool _restoreStamina;
	[SerializeField]
	private string _message;
	[SerializeField]
	private string _messageWithAds;
  [SerializeField]
  private float _limitTime = 30;

  void OnTriggerEnter(Collider c)
  {
    if (c.transform.root == CharParameters_Kostil.inst.transform)
    {
      // With _limitTime 30, entries at 10 s and 40 s open the dialog, but an entry at 25 s after
      // the first is ignored.
      if ((Time.time - _lastTime) >= _limitTime || _lastTime == 0.0f)
      {
        // The timestamp is set before any answer, so cancelling also starts the cooldown.
        _lastTime = Time.time;

				// Only _messageWithAds is shown here.
				DialogWindow.Show( XLocalization.Get (_messageWithAds), OnAccept, OnCancel);
      }
    }
  }

	void OnAccept()
	{
		// The restore below follows this call directly in this method, not from any callback.
		AMenu.mInstance.showVedio ();

		UnityStandardAssets.Characters.ThirdPerson.GTAThirdPersonCharacter gTAThirdPersonCharacter = CharParameters_Kostil.inst.GetComponent<UnityStandardAssets.Characters.ThirdPerson.GTAThirdPersonCharacter> ();
		CharLife charLife = CharParameters_Kostil.inst.GetComponent<CharLife> ();
		if (charLife != null && gTAThirdPersonCharacter != null)
		{
			if (this._restoreHealth)
			{
				// Analytics receive the values before restoring, truncated to int; for example,
				// health 37.8 is sent as 37.
				MediatorUnityAnalytics.OpenHotdog ((int)charLife.currentHealth, (int)gTAThirdPersonCharacter.staminaParam);
				charLife.RestoreHealth();
			}
			if (this._restoreStamina)
			{
				MediatorUnityAnalytics.OpenIcecream ((int)charLife.currentHealth, (int)gTAThirdPersonCharacter.staminaParam);
				gTAThirdPersonCharacter.staminaParam = gTAThirdPersonCharacter.staminaMaxParam;
			}
		}

		// A BaseQuest on this object takes precedence. Otherwise the quest on the first EateryJob
		// found is completed, and with neither present nothing is completed.
		if (GetComponent<BaseQuest> ())
			GetComponent<BaseQuest> ().Completed (true);
		
		else if(FindObjectOfType<EateryJob>() != null)
			FindObjectOfType<EateryJob>().GetComponent<BaseQuest>().Completed(true);
	}
		
	/// <summary>
	/// Applies the same restore as OnAccept, without the video call or quest completion.
	/// </summary>
	void RestoreAfterMessage()
	{
    UnityStandardAssets.Characters.ThirdPerson.GTAThirdPersonCharacter gTAThirdPersonCharacter = CharParameters_Kostil.inst.GetComponent<UnityStandardAssets.Characters.ThirdPerson.GTAThirdPersonCharacter>();
    CharLife charLife = CharParameters_Kostil.inst.GetComponent<CharLife>();
    if (charLife != null && gTAThirdPersonCharacter != null)
    {
      if (this._restoreHealth)
      {
				MediatorUnityAnalytics.OpenHotdog ((int)charLife.currentHealth, (int)gTAThirdPersonCharacter.staminaParam);
				charLife.RestoreHealth();
      }
      if (this._restoreStamina)
      {
				MediatorUnityAnalytics.OpenIcecream ((int)charLife.currentHealth, (int)gTAThirdPersonCharacter.staminaParam);
				gTAThirdPersonCharacter.staminaParam = gTAThirdPersonCharacter.staminaMaxParam;
      }
    }
	}

	/// <summary>
	/// Its body is identical to RestoreAfterMessage.
	/// </summary>
	void RestoreImmediately()
	{
    UnityStandardAssets.Characters.ThirdPerson.GTAThirdPersonCharacter gTAThirdPersonCharacter = CharParameters_Kostil.inst.GetComponent<UnityStandardAssets.Characters.ThirdPerson.GTAThirdPersonCharacter>();
    CharLife charLife = CharParameters_Kostil.inst.GetComponent<CharLife>();
    if (charLife != null && gTAThirdPersonCharacter != null)
    {
      if (this._restoreHealth)
      {
				MediatorUnityAnalytics.OpenHotdog ((int)charLife.currentHealth, (int)gTAThirdPersonCharacter.staminaParam);
				charLife.RestoreHealth();
      }
      if (this._restoreStamina)
      {
				MediatorUnityAnalytics.OpenIcecream ((int)charLife.currentHealth, (int)gTAThirdPersonCharacter.staminaParam);
				gTAThirdPersonCharacter.staminaParam = gTAThirdPersonCharacter.staminaMaxParam;
      }
    }
	}

	void OnCancel()
	{
		// Declining restores nothing and only calls AMenu's interstitial.
		AMenu.mInstance.showInter ();
	}
}
