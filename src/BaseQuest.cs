using UnityEngine;

/// <summary>
/// A quest: once enabled it is GTAQuestSystem's current quest; its first Completed call, passed or
/// failed, is reported through GTAQuestSystem.OnQuestCompleted.
/// </summary>
public class BaseQuest : MonoBehaviour
{
    private bool isCompleted;

    void OnEnable()
    {
        GTAQuestSystem.inst.CurrentQuest = this;
    }

    public void Completed(bool success)
    {
        if (isCompleted)
            return;
        isCompleted = true;
        GTAQuestSystem.QuestCompleted(success);
    }
}
