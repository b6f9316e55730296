using UnityEngine;

/// <summary>
/// Registers its object with JoinArrow once, then removes this component; the quest-complete
/// handler no longer runs after that.
/// </summary>
public class TargetArrowCar : MonoBehaviour
{
    public JoinArrow.ColorArrow type;
    public bool destroyIsQuestComplete;

    public bool isBigCar = true;
    void Start()
    {
        JoinArrow.TargetArrowCar(this.gameObject, type, isBigCar);
        // Destroying the component fires OnDisable, which unsubscribes from OnQuestCompleted.
        Destroy(this);
    }

    void OnEnable()
    {
        if (destroyIsQuestComplete)
        {
            GTAQuestSystem.OnQuestCompleted += QuestComplete;
        }
    }
    void OnDisable()
    {
        if (destroyIsQuestComplete)
        {
            GTAQuestSystem.OnQuestCompleted -= QuestComplete;
        }
    }
    void QuestComplete(bool result)
    {
        Destroy(this.gameObject);
    }
}
