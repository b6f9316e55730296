/*
 * Runs a slot-machine round. PlayButton charges the stake, spins every barrel and passes the
 * longest spin time to CheckElements. The coroutine started there waits out the spin, reads the
 * number on each cell resting at y 0 and pays for repeated numbers. Show must run first, because
 * it gathers the barrels and cells from the scene. Gold goes through AchievementsManager, while
 * winMoney and the events keep the UI and quests in step.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CasinoController : MonoBehaviour {

    public int startRate = 100;
    public int minRate = 50;
    public int maxRate = 500;

    public RectTransform casinoPanel;
    BarrelElement[] allElements;
    private Barrel[] barrels;
    private int rate;

    /// <summary>
    /// Holds the number of each of the five centred cells; the scoring reads exactly five entries.
    /// </summary>
    int[] centerElementsNumbers = new int[5];

    private float timeToCheck;

    public AudioClip startSound;
    public AudioClip rollSound;
    public AudioClip errorSound;
    public AudioClip wonSound;
    public AudioClip lostSound;

    public event System.Action<int, int> OnWonMoney;
    public event System.Action<int, int> OnLostMoney;
    public event System.Action OnEnterCasino;
    public event System.Action OnLeaveCasino;
    public event System.Action StartGame;
    public event System.Action EndGame;
    public event System.Action<int> OnChangeRate;

    public static CasinoController Instance;

    public bool debug = false;

    /// <summary>
    /// These texts are passed as keys to XLocalization.Get.
    /// </summary>
    string winMessage = "You win money";
    string lostMessage = "You lost money";
    string adsMessage = "Would you watch an ad to double your winning?";

    // Use this for initialization
    void Awake () {
        Instance = this;
    }

    private int winMoney;

    void Start()
    {
        rate = startRate;
        // Seeds the bonus date with a past date so the first GetBonus call pays out.
        if (!PlayerPrefs.HasKey("BonusDate"))
        {
            PlayerPrefs.SetString("BonusDate", "2014-01-01");
        }
    }
    // Update is called once per frame
    void Update () {

    }
    IEnumerator _checkElements(float time)
    {
        // A real-time wait, so a paused timeScale does not stretch it; the extra half second lets
        // the last steps land.
        yield return new WaitForSecondsRealtime(time + 0.5f);

        BarrelElement[] tempCenterElement = new BarrelElement[5];

        int count = 0;
        foreach (BarrelElement element in allElements)
        {
            // An exact float comparison picks only the cells sitting at the centre line; the loop
            // below reads all five slots, so it expects five such cells.
            if (element.transform.localPosition.y == 0)
            {
                tempCenterElement[count] = element;
                count++;
            }
        }
        count = 0;
        foreach (BarrelElement element in tempCenterElement)
        {
            centerElementsNumbers[count] = int.Parse(element.name);
            count++;
        }
        // Each distinct number is scored separately, so one round can pay more than once: at rate
        // 100 the numbers 3,3,7,7,1 pay 150 twice, and the lone 1 plays the lost sound.
        var groups = centerElementsNumbers.GroupBy(v => v);

        foreach (var item in groups)
        {
            int wonMoney = 0;

            if (item.Count() == 2){
                // Pays 1.5x for a pair, using integer division (rate 75 gives 75+37=112), 2x for
                // three, 5x for four and 20x for five.
                wonMoney = rate + (rate / 2);
                SoundPlayer.Instance.Play(wonSound);
            }
            else if (item.Count() == 3)
            {
                wonMoney = rate * 2;
                SoundPlayer.Instance.Play(wonSound);
            }
            else if (item.Count() == 4)
            {
                wonMoney = rate * 5;
                SoundPlayer.Instance.Play(wonSound);
            }
            else if (item.Count() == 5)
            {
                wonMoney = rate * 20;
                SoundPlayer.Instance.Play(wonSound);
            }
            else
            {
                SoundPlayer.Instance.Play(lostSound);
            }

            if (wonMoney > 0)
            {
                Win(wonMoney);
            }
        }

        // Raised after all payouts, which lets CasinoUI accept button clicks again.
        if (EndGame != null)
            EndGame();

        yield return null;
    }

    public void Show()
    {
        casinoPanel.gameObject.SetActive(true);
        winMoney = 0;
        if (OnEnterCasino != null)
            OnEnterCasino();

        // Cached here and used by PlayButton and the coroutine.
        barrels = FindObjectsOfType<Barrel>();
        allElements = FindObjectsOfType<BarrelElement>();
    }

    public void CheckElements(float time)
    {
        if (StartGame != null)
            StartGame();

        SoundPlayer.Instance.Play(startSound);
        SoundPlayer.Instance.Play(rollSound);

        StartCoroutine(_checkElements(time));
    }

    public void Close()
    {
        casinoPanel.gameObject.SetActive(false);
        if (OnLeaveCasino != null)
            OnLeaveCasino();
    }

    public void AddRate()
    {
        // The stake changes in steps of 25 inside the limits; for example, 475 becomes 500 and 500
        // stays 500.
        if (rate < maxRate)
            rate += 25;

        // Raised even when the stake is unchanged, so the display always shows the current stake.
        OnChangeRate(rate);
    }

    public void RemoveRate()
    {
        if (rate > minRate)
            rate -= 25;

        OnChangeRate(rate);
    }

    public void GetBonus()
    {
        // Rebuilding the date string drops the time of day, so the comparison is by calendar day
        // and the 500 gold pays at most once per day.
        var today = string.Format("{0:D4}-{1:D2}-{2:D2}", System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);
        var currentDate = System.DateTime.Parse(today);

        var bonusDate = System.DateTime.Parse(PlayerPrefs.GetString("BonusDate"));
        if (bonusDate < currentDate)
        {
            AchievementsManager.AddGold(500);
            var date = string.Format("{0:D4}-{1:D2}-{2:D2}", System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);
            PlayerPrefs.SetString("BonusDate", date);
        }
    }

    public void Lost(int lost)
    {
        AchievementsManager.RemoveGold(lost);
        // Session balance since Show: stakes are subtracted and wins added, so listeners see the
        // net result.
        winMoney -= lost;
        if (OnLostMoney != null)
            OnLostMoney(lost, winMoney);
    }

    /// <summary>
    /// increased marks the doubled payout from the rewarded video; only a first payout offers the
    /// ad, so doubling cannot chain.
    /// </summary>
    public void Win(int win, bool increased = false)
    {
        AchievementsManager.AddGold(win);
        winMoney += win;
        if (OnWonMoney != null)
            OnWonMoney(win, winMoney);

        UINotification.ShowNotification(null, XLocalization.Get(winMessage) + ": " + win.ToString(), 3.0f, true, null, UINotificationParameters.TopSmall);

        if (!increased)
        {
            // Accepting the dialog plays a rewarded video whose completion repeats the same win
            // with increased set, doubling it.
            DialogWindow.Show(XLocalization.Get(adsMessage), delegate ()
            {
                AdsManager.Instance.ShowRewardedVideo(
                    delegate() {
                        Win(win, true);
                        MediatorUnityAnalytics.CasinoRewardedVideo();
                    });
            }, null);
        }
    }

    public void PlayButton()
    {
        // In debug mode, a balance under 100 is topped up with 500 gold.
        if (debug)
        {
            if (AchievementsManager.CurrentGold < 100)
            {
                AchievementsManager.AddGold(500);
            }
        }

        if (AchievementsManager.CurrentGold < rate)
        {
            SoundPlayer.Instance.Play(errorSound);
            return;
        }

        // The stake is charged before spinning; any payout comes later from the coroutine.
        Lost(rate);
        float time = 0;
        foreach (Barrel barrel in barrels)
        {
            float tempTime = barrel.Play();
            // Keeps the slowest barrel's time so the check waits for every barrel to stop.
            if (tempTime > time)
                time = tempTime;
        }

        CheckElements(time);
    }
}
