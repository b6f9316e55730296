using UnityEngine;

/// <summary>
/// The aiming cross on screen; while one is shown the game is in aim mode.
/// </summary>
public class TargetImage : MonoBehaviour
{
    static TargetImage shown;

    public static bool IsAimModeOn { get { return shown != null; } }

    void OnEnable()
    {
        shown = this;
    }

    void OnDisable()
    {
        if (shown == this)
            shown = null;
    }
}
