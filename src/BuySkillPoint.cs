/*
 * Prices a skill-point upgrade on a polynomial curve and asks the player to confirm it in a
 * dialog. Gold is checked and removed only inside the accept callback, so the cost is charged only
 * if the player accepts and still has enough.
 */
using System;
using UnityEngine;

public class BuySkillPoint : MonoBehaviour
{
    private GameObject _plus, _minus;
    
    /// <summary>
    /// Coefficients of GetCoin's curve a·x^q + b·x + c.
    /// </summary>
    [SerializeField]
    private float _a = 4.0f;
    [SerializeField]
    private float _q = 3.0f;
    [SerializeField]
    private float _b = 2.0f;
    [SerializeField]
    private float _c = 300.0f;

    // limit 10 points
    [SerializeField]
    private int _maxSkillPoint = 10;

    [SerializeField]
    private string msgNoMoney = "idNoMoney";

    [SerializeField]
    private string msgDescription = "idUpgradeSkillPoints";



    private void Start()
    {
        _plus = transform.Find("ButtonPlus").gameObject;
        _minus = transform.Find("ButtonMinus").gameObject;
    }


    public bool Buy(int skillPoint, DialogWindow.AcceptHadler OnAccept = null, DialogWindow.DiscardHandler OnDiscard = null)
    {
        int coins = GetCoin(skillPoint);

        string msg = XLocalization.Get(msgDescription).Replace("X", coins.ToString());

        DialogWindow.Show(msg: msg,
            OnAccept: () =>
            {
                // Gold is checked when the player accepts, not when the dialog opens, so gold
                // spent in between is accounted for.
                if (AchievementsManager.CurrentGold < coins)
                {
                    UINotification.ShowNotification(null, msgNoMoney, 3f, true, null, UINotificationParameters.TopSmall);
                    if (OnDiscard != null) OnDiscard.Invoke();
                    return;
                }

                AchievementsManager.RemoveGold(coins);
                if (OnAccept != null) OnAccept();
            },
            OnDiscard);

        return true;
    }


    private int GetCoin(int x)
    {
        // With the defaults, x = 2 gives 4·8 + 4 + 300 = 336; the cast to int truncates any
        // fraction.
        var y = _a * Mathf.Pow(x, _q) + _b * x + _c;

        return (int) y;
    }
}
