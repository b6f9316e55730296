/*
 * The trigger callbacks only log an error-level message naming themselves. ShowPanel reports the
 * player's level and gold to analytics, then opens the casino through the controller.
 */
using UnityEngine;

public class CasinoTrigger : MonoBehaviour
{
    public string question = "Go to casino?";

    void OnTriggerEnter(Collider c)
    {
        Debug.LogError("调用了.... CasinoTrigger.OnTriggerEnter(Collider c)");
    }

    void OnTriggerExit(Collider c)
    {
        Debug.LogError("调用了.... CasinoTrigger.OnTriggerExit(Collider c)");
    }

    void ShowPanel()
    {
        Debug.LogError("调用了.... CasinoTrigger.ShowPanel()");
        MediatorUnityAnalytics.OpenCasino(AchievementsManager.CurrentLvl, AchievementsManager.CurrentGold);
        CasinoController.Instance.Show();
    }
}
