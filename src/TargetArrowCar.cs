using UnityEngine;

/// <summary>
/// Registers its object with JoinArrow once, then removes this component, unless it stays to remove
/// the object when a quest completes.
/// </summary>
public class TargetArrowCar : MonoBehaviour
{
    public JoinArrow.ColorArrow type;
    public bool destroyIsQuestComplete;

    public bool isBigCar = true;
    void Start()
    {
        JoinArrow.TargetArrowCar(this.gameObject, type, isBigCar);
        if (!destroyIsQuestComplete)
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
