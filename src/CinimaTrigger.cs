/*
 * When the player enters the trigger, offers a dialog with an ad. Accepting shows a video,
 * restores stamina and optionally health, and completes a quest; declining shows an interstitial.
 * Every enabled trigger is listed in the static listCinimas.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

public class CinimaTrigger : MonoBehaviour
{

    private const string goNameMessage = "UICinimaMessage";
    public string goName = goNameMessage; // "UICinimaMessage"
    public UnityEngine.Events.UnityEvent OnShowCinima;

    public float limitTime = 30f;     //ограничение на кино-момент за раз
    /// <summary>
    /// Zero means the dialog was never shown, so the first entry always prompts; later entries
    /// prompt at most once per limitTime seconds.
    /// </summary>
    private float lastTime = 0f;

    public bool restoreHealth = false;
    public bool restoreStamina = true;
    UICinimaMessage m_UICinimaMessage;

    public string message;
    [SerializeField]
    private string _messageWithAds;

    public static List<CinimaTrigger> listCinimas = new List<CinimaTrigger>();
    void OnEnable()
    {
        listCinimas.Add(this);
    }

    void OnDisable()
    {
        listCinimas.Remove(this);
    }

    void OnTriggerEnter(Collider c)
    {
        // Only colliders whose root is the player's object react.
        if (c.transform.root == CharParameters_Kostil.inst.transform)
        {
            if (Time.time - lastTime >= limitTime || lastTime == 0)
            {
                lastTime = Time.time;
                // The dialog text is the localized form of _messageWithAds.
                DialogWindow.Show(XLocalization.Get(this._messageWithAds), OnAccept, OnCancel);
            }
        }
    }

    void OnAccept()
    {
        AMenu.mInstance.showVedio();

        UnityStandardAssets.Characters.ThirdPerson.GTAThirdPersonCharacter gTAThirdPersonCharacter = CharParameters_Kostil.inst.GetComponent<UnityStandardAssets.Characters.ThirdPerson.GTAThirdPersonCharacter>();
        CharLife charLife = CharParameters_Kostil.inst.GetComponent<CharLife>();
        // The restores apply only when both components are found on the player's object.
        if (charLife != null && gTAThirdPersonCharacter != null)
        {
            if (this.restoreHealth)
            {
                charLife.RestoreHealth();
            }

            if (this.restoreStamina)
            {
                gTAThirdPersonCharacter.staminaParam = gTAThirdPersonCharacter.staminaMaxParam;
            }
        }

        // A BaseQuest on this object takes precedence; otherwise the quest on the first CinimaJob
        // found is completed, which requires that object to carry a BaseQuest.
        if (GetComponent<BaseQuest>())
        {
            GetComponent<BaseQuest>().Completed(true);
        }
        else
        {
            if (FindObjectOfType<CinimaJob>() != null)
            {
                FindObjectOfType<CinimaJob>().GetComponent<BaseQuest>().Completed(true);
            }
        }

    }

    void OnShowCinimaFromMessage()
    {
        OnShowCinima.Invoke();
    }

    void OnCancel()
    {
        AMenu.mInstance.showInter();
    }
}
