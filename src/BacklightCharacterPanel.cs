/*
 * Pulses the alpha of charPanel after each AchievementsManager level-up. ChangeLevelUp reports the
 * level to analytics and starts the ChangeAlfa loop unless one is already running. StopLevelUp
 * ends the loop and hides the panel. CurrentCoroutine doubles as the flag that keeps at most one
 * pulse alive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BacklightCharacterPanel : MonoBehaviour
{
    public static BacklightCharacterPanel Instance;
    public Image charPanel;


    Coroutine CurrentCoroutine=null;
    /// <summary>
    /// Alpha step per physics frame, while delta carries its current sign. Rising from 0.1 to 1
    /// takes 15 steps (0.9 / 0.06).
    /// </summary>
    float constDelta= 0.06f;
    float delta=0.06f;
    
    float maxAlpha=1.0f;
    float minAlpha=0.1f;


    private void OnEnable()
    {
        AchievementsManager.OnLevelUp += ChangeLevelUp;
    }

    private void OnDisable()
    {
        AchievementsManager.OnLevelUp -= ChangeLevelUp;
        // The flash stops with this script, so the next level-up starts a new one.
        if (CurrentCoroutine != null)
            StopCoroutine(CurrentCoroutine);
        CurrentCoroutine = null;
    }

    void Start()
    {
        Instance = this;
    }


    public void ChangeLevelUp(int level)
    {
        MediatorUnityAnalytics.LevelUp(AchievementsManager.CurrentLvl);

        if (CurrentCoroutine == null)
            CurrentCoroutine = StartCoroutine(ChangeAlfa());
    }


    public void StopLevelUp()
    {
        if (CurrentCoroutine != null)
        {
            StopCoroutine(CurrentCoroutine);
            CurrentCoroutine = null;
            charPanel.color = new Color(charPanel.color.r, charPanel.color.g, charPanel.color.b, 0);
        }
    }



    public void Add500Gold()
    {
        AchievementsManager.AddXP(500);
    }


    /// <summary>
    /// Runs until stopped: it adds delta, clamps alpha to 0..1 and reverses direction at minAlpha
    /// and maxAlpha. delta isn't reset between runs, so a new pulse carries on in the last
    /// direction.
    /// </summary>
    IEnumerator ChangeAlfa()
    {
        do
        {
            charPanel.color = new Color(charPanel.color.r, charPanel.color.g, charPanel.color.b, Mathf.Clamp((charPanel.color.a + delta), 0, 1));

            var alphaColor = charPanel.color;
            if (alphaColor.a <= minAlpha)
            {
                delta = constDelta;
            }
            if (charPanel.color.a >= maxAlpha)
            {
                delta = -1 * constDelta;
            }
            yield return new WaitForFixedUpdate();
        }while (true);
    }

    void Update()
    {
    }

}
