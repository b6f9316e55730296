using UnityEngine;

/// <summary>
/// Knows the current quest and tells listeners when a quest is completed.
/// </summary>
public class GTAQuestSystem : MonoBehaviour
{
    private static GTAQuestSystem instance;

    // The scene's quest system, made on first use when the scene has none.
    public static GTAQuestSystem inst
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType<GTAQuestSystem>();
            if (instance == null)
                instance = new GameObject("GTAQuestSystem").AddComponent<GTAQuestSystem>();
            return instance;
        }
    }

    public BaseQuest CurrentQuest;

    public static event System.Action<bool> OnQuestCompleted;

    internal static void QuestCompleted(bool success)
    {
        if (OnQuestCompleted != null)
            OnQuestCompleted(success);
    }
}
