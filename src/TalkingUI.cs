/*
 * Dialogue panel for one TalkingWithNPC at a time. Show instantiates it from Resources and it
 * subscribes to the conversation's events. It types each step's localized message out letter by
 * letter and closes itself when the talk ends.
 */
using System.Text;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


public class TalkingUI : MonoBehaviour
{
    [SerializeField]
    private Text _talkingText;
    private TalkingWithNPC _talkingWithNPC;

    #region static methods

    static TalkingUI _instance;
    static TalkingWithNPC _starter;
    public static void Show(TalkingWithNPC talkingWithNPC)
    {
        if (_instance != null)
        { return; }

        // _starter must be set before Instantiate, because Awake and OnEnable run inside that call
        // and read it to subscribe.
        _starter = talkingWithNPC;
        _instance = Instantiate(Resources.Load<TalkingUI>("TalkingUI"));

        UIManager.SetToFront(_instance.GetComponent<Canvas>());
    }

    #endregion

    //Event method
    void Awake()
    {
        _talkingWithNPC = _starter;
    }
    void OnEnable()
    {
        _talkingWithNPC.OnStartTalking.AddListener(OnStartTalking);
        _talkingWithNPC.OnEndTalking.AddListener(OnEndTalking);
        _talkingWithNPC.OnNextStep.AddListener(OnNextStep);
    }
    void OnDisable()
    {
        _talkingWithNPC.OnStartTalking.RemoveListener(OnStartTalking);
        _talkingWithNPC.OnEndTalking.RemoveListener(OnEndTalking);
        _talkingWithNPC.OnNextStep.RemoveListener(OnNextStep);
    }
    //New listener method
    void OnStartTalking()
    {
    }
    void OnEndTalking()
    {
        Close();
    }
    void OnNextStep(TalkingWithNPC.TalkingStep step)
    {
        // Stopping the previous coroutine lets a new step replace a message that is still being
        // typed.
        StopAllCoroutines();
        StartCoroutine(PrintMessage(step.message));
    }


    //caller method
    public void NextStepButton()
    {
        _talkingWithNPC.NextStep();
    }

    IEnumerator PrintMessage(string message)
    {
        _talkingText.text = string.Empty;

        message = XLocalization.Get(message);

        StringBuilder sb = new StringBuilder();

        // One character appears every 0.1 s, so a 30-character message takes about 3 seconds.
        for (int i = 0; i < message.Length; i++)
        {
            sb.Append(message[i]);
            _talkingText.text = sb.ToString();
            yield return new WaitForSeconds(0.1f);
        }

        yield return null;
    }

    public void Close()
    {
        // Clearing _instance lets the next Show build a new panel. Destroying the object triggers
        // OnDisable, which removes the listeners.
        _instance = null;
        UIManager.Remove(GetComponent<Canvas>());
        Destroy(gameObject);
    }
}
