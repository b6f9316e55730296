/*
 * Trades 100 balance for 100 patrons, and does nothing when the balance is under 100.
 */
using UnityEngine;

public class BayPatrons : MonoBehaviour
{
    void Start()
    {
    }

    public void OnClick()
    {
        if (Balance.balance < 100)
            return;

        Balance.balance -= 100;
        PatronsText.patronsCount += 100;
    }
}
