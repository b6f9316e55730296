/*
 * Casino screen view that subscribes to every CasinoController event to refresh the stake, gold
 * and result texts and to track a running spin. While isPlaying is set, all four buttons ignore
 * clicks, so the stake cannot change and the panel cannot close mid-spin. Update keeps the app
 * paused while this component runs, and the close button clears the pause.
 */
using UnityEngine;
using UnityEngine.UI;

public class CasinoUI : MonoBehaviour {

    public Button playButton;
    public Text rateText;
    public Text moneyText;
    public Text wonText;

    /// <summary>
    /// Set by the StartGame event and cleared by the EndGame event.
    /// </summary>
    bool isPlaying = false;

    void OnEnable()
    {
        CasinoController.Instance.OnChangeRate += OnChangeRate;
        CasinoController.Instance.OnEnterCasino += OnEnterCasino;
        CasinoController.Instance.OnLeaveCasino += OnLeaveCasino;
        CasinoController.Instance.OnLostMoney += OnLostMoney;
        CasinoController.Instance.OnWonMoney += OnWonMoney;
        CasinoController.Instance.StartGame += StartGame;
        CasinoController.Instance.EndGame += EndGame;
    }

    void OnDisable()
    {
        CasinoController.Instance.OnChangeRate -= OnChangeRate;
        CasinoController.Instance.OnEnterCasino -= OnEnterCasino;
        CasinoController.Instance.OnLeaveCasino -= OnLeaveCasino;
        CasinoController.Instance.OnLostMoney -= OnLostMoney;
        CasinoController.Instance.OnWonMoney -= OnWonMoney;
        CasinoController.Instance.StartGame -= StartGame;
        CasinoController.Instance.EndGame -= EndGame;
    }

    void OnDestroy()
    {
        CasinoController.Instance.OnChangeRate -= OnChangeRate;
        CasinoController.Instance.OnEnterCasino -= OnEnterCasino;
        CasinoController.Instance.OnLeaveCasino -= OnLeaveCasino;
        CasinoController.Instance.OnLostMoney -= OnLostMoney;
        CasinoController.Instance.OnWonMoney -= OnWonMoney;
        CasinoController.Instance.StartGame -= StartGame;
        CasinoController.Instance.EndGame -= EndGame;
    }

    private void EndGame()
    {
        isPlaying = false;
    }

    private void StartGame()
    {
        isPlaying = true;
        MediatorUnityAnalytics.CasinoStartSpinButton(AchievementsManager.CurrentGold);
    }

    void Update () {
        // Set again every frame, so any other code that clears Pause is overridden while this
        // component updates.
        AppInfo.Instance.Pause = true;
    }

    void OnWonMoney(int count, int sessionCount)
    {
        UpdateMoneyText();
        wonText.text = count.ToString();

        MediatorUnityAnalytics.CasinoWonMoney(count);
    }

    void OnLostMoney(int count, int sessionCount)
    {
        UpdateMoneyText();
        // The stake is reported as a loss when each spin starts, so this shows the negative stake
        // until a win replaces it.
        wonText.text = "-" + count.ToString();

        MediatorUnityAnalytics.CasinoLostMoney(count);
    }

    void OnLeaveCasino()
    {

    }

    void OnEnterCasino()
    {
        UpdateMoneyText();
    }

    void OnChangeRate(int rate)
    {
        rateText.text = rate.ToString();
    }

    void UpdateMoneyText()
    {
        // Adding string.Empty converts the gold to text; each refresh also mirrors the gold to
        // PlayerPrefs under Money.
        moneyText.text = string.Empty + AchievementsManager.CurrentGold;
        PlayerPrefs.SetInt("Money", AchievementsManager.CurrentGold);
    }

    public void PlayButton_OnClick()
    {
        if (isPlaying)
            return;

        CasinoController.Instance.PlayButton();
    }

    public void PlusButton_OnClick()
    {
        if (isPlaying)
            return;

        CasinoController.Instance.AddRate();
    }

    public void MinusButton_OnClick()
    {
        if (isPlaying)
            return;

        CasinoController.Instance.RemoveRate();
    }

    public void CloseButton_OnClick()
    {
        if (isPlaying)
            return;

        // Pause is cleared here, because Update keeps setting it as long as this component runs.
        AppInfo.Instance.Pause = false;
        CasinoController.Instance.Close();
    }
}
