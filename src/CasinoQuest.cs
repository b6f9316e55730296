/*
 * Ties a BaseQuest on the same object to the casino: a win whose session balance reaches wonCount
 * completes the quest successfully, and leaving the casino completes it as failed. Subscriptions
 * follow the enable state, and OnDestroy unsubscribes as well.
 */
using UnityEngine;

[RequireComponent(typeof(BaseQuest))]
public class CasinoQuest : MonoBehaviour
{
    /// <summary>
    /// Compared against the session's net balance, stakes included, not against a count of wins.
    /// </summary>
    public int wonCount;
    BaseQuest baseQuest;
    void Awake()
    {
        baseQuest = GetComponent<BaseQuest>();
    }

    void OnEnable()
    {
        CasinoController.Instance.OnWonMoney += WonMoney;
        CasinoController.Instance.OnLostMoney += LostMoney;
        CasinoController.Instance.OnLeaveCasino += LeaveCasino;
    }

    void OnDisable()
    {
        CasinoController.Instance.OnWonMoney -= WonMoney;
        CasinoController.Instance.OnLostMoney -= LostMoney;
        CasinoController.Instance.OnLeaveCasino -= LeaveCasino;
    }
    void OnDestroy()
    {
        CasinoController.Instance.OnWonMoney -= WonMoney;
        CasinoController.Instance.OnLostMoney -= LostMoney;
        CasinoController.Instance.OnLeaveCasino -= LeaveCasino;
    }

    void Update()
    {

    }

    public void WonMoney(int count, int sessionCount)
    {
        if (sessionCount >= wonCount)
        {
            Debug.Log(sessionCount);
            baseQuest.Completed(true);
        }
    }

    public void LostMoney(int count, int sessionCount)
    {
        Debug.Log(sessionCount);
    }

    /// <summary>
    /// Leaving the casino reports the quest as not completed.
    /// </summary>
    public void LeaveCasino()
    {
        baseQuest.Completed(false);
    }
}
