/*
 * Scripted conversation that starts when the Player enters this object's trigger. It opens
 * TalkingUI and freezes the player and the listed actors under a talking animator controller. It
 * then steps through the lines, aiming the camera at each speaker and raising OnNextStep.
 * EndTalking reattaches the camera, restores the standard controllers and physics, and either
 * destroys this object or shows its mesh again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class TalkingWithNPC : MonoBehaviour
{
    #region TalkingStep
    [Serializable]
    public class TalkingStepUnityEvent : UnityEvent<TalkingStep> { }

    [Serializable]
    public class TalkingStep
    {
        /// <summary>
        /// Index into _actors for the speaker, so it must be in range. It is ignored when
        /// actorIsPlayer is set.
        /// </summary>
        [SerializeField]
        public int _actorID;
        [SerializeField]
        public string message;
        public bool actorIsPlayer;
    }
    #endregion

    public UnityEvent OnStartTalking = new UnityEvent();
    public UnityEvent OnEndTalking = new UnityEvent();
    public TalkingStepUnityEvent OnNextStep = new TalkingStepUnityEvent();

    [SerializeField]
    List<TalkingStep> _steps = new List<TalkingStep>();
    [SerializeField]
    List<Animator> _actors = new List<Animator>();

    [SerializeField]
    RuntimeAnimatorController _talkingAnimator;

    [SerializeField]
    RuntimeAnimatorController _standartAnimator;

    [SerializeField]
    private bool destroyAfterEnd;

    private Transform _cameraContainer;

    private int _stepID = 0;

    public List<TalkingStep> Steps { get { return _steps; } }

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.CompareTag("Player"))
        {
            if (_steps.Count == 0)
            { return; }

            // The UI is shown first so it is already subscribed when StartTalking raises its
            // events.
            TalkingUI.Show(this);

            StartTalking();
        }
    }

    void Awake()
    {
        // Cached so that EndTalking can reattach the camera after StartTalking detaches it.
        _cameraContainer = Camera.main.transform.parent;
    }

    /*
     * public method
     */

    public void StartTalking()
    {
        if (_steps.Count == 0)
        { return; }

        _stepID = 0;

        if (OnStartTalking != null)
        { OnStartTalking.Invoke(); }

        //parent controll
        Camera.main.transform.SetParent(null);
        GameMenu.Instance.GetComponent<Canvas>().enabled = false;

        //set start animation
        foreach (var i in _actors)
        {
            // Swapping the controller can move the body, so the position is saved and put back.
            // Kinematic Rigidbodies then stop physics from shifting it.
            Vector3 pos = i.transform.position;

            i.runtimeAnimatorController = _talkingAnimator;

            i.GetComponent<Rigidbody>().isKinematic = true;

            i.transform.position = pos;
        }


        // The player is looked up by tag and needs an Animator and a Rigidbody. Its position and
        // rotation are kept across the swap the same way.
        Animator playerAnimator = GameObject.FindGameObjectWithTag("Player").GetComponent<Animator>();

        Vector3 pPos = playerAnimator.transform.position;

        Quaternion pRot = playerAnimator.transform.rotation;

        playerAnimator.runtimeAnimatorController = _talkingAnimator;

        MonoBehaviour[] all = playerAnimator.GetComponents<MonoBehaviour>();

        playerAnimator.GetComponent<Rigidbody>().isKinematic = true;

        playerAnimator.transform.position = pPos;
        playerAnimator.transform.rotation = pRot;

        if (GetComponent<MeshRenderer>() != null)
        { GetComponent<MeshRenderer>().enabled = false; }

        NextStep();
    }

    /// <summary>
    /// Plays step _stepID and advances; once every step has been shown, the next call ends the talk
    /// instead. StartTalking sets _stepID back to the first step.
    /// </summary>
    public void NextStep()
    {
        if (_stepID == _steps.Count)
        {
            EndTalking();
            return;
        }

        Transform talker = null;

        // When the player speaks, every actor turns to face it. Otherwise the player turns toward
        // the speaking actor.
        if (_steps[_stepID].actorIsPlayer)
        {
            talker = GameObject.FindGameObjectWithTag("Player").transform;

            Vector3 pos = talker.position;

            foreach (var i in _actors)
            { i.transform.LookAt(pos); }
        }
        else
        {
            talker = _actors[_steps[_stepID]._actorID].transform;

            //set head look

            Transform player = GameObject.FindGameObjectWithTag("Player").transform;

            player.LookAt(talker.position);
        }

        //set talk control and animations

        {
            Vector3 pos = talker.transform.position;
            talker.GetComponent<Animator>().SetTrigger("StartTalking");
            // BlendTalking gets a random value in 0..1 each line. The position is put back after
            // the Animator calls.
            talker.GetComponent<Animator>().SetFloat("BlendTalking", UnityEngine.Random.Range(0, 1f));
            talker.transform.position = pos;
        }

        //set camera position
        Camera.main.transform.position = talker.position + talker.forward * 2 + talker.right + talker.up * 1.5f;

        Camera.main.transform.LookAt(talker.position + talker.up * 1.2f);

        if (OnNextStep != null)
        { OnNextStep.Invoke(_steps[_stepID]); }
        // The increment comes after the event so that listeners receive the step being shown.
        _stepID++;
    }

    public void EndTalking()
    {
        if (OnEndTalking != null)
        { OnEndTalking.Invoke(); }

        //return camera
        Camera.main.transform.SetParent(_cameraContainer);
        Camera.main.transform.localPosition = Vector3.zero;
        Camera.main.transform.localRotation = Quaternion.identity;

        GameMenu.Instance.GetComponent<Canvas>().enabled = true;


        Animator playerAnimator = GameObject.FindGameObjectWithTag("Player").GetComponent<Animator>();

        Vector3 pPos = playerAnimator.gameObject.transform.position;

        playerAnimator.runtimeAnimatorController = _standartAnimator;

        // Only the player's position is restored after this controller swap. Its rotation keeps
        // whatever LookAt last set.
        playerAnimator.GetComponent<Rigidbody>().isKinematic = false;

        playerAnimator.transform.position = pPos;


        foreach (var i in _actors)
        {
            i.runtimeAnimatorController = _standartAnimator;

            i.GetComponent<Rigidbody>().isKinematic = false;
        }

        //destroy
        if (destroyAfterEnd)
        { Destroy(gameObject); }
        else if (GetComponent<MeshRenderer>() != null)
        { GetComponent<MeshRenderer>().enabled = true; }
    }
}
