/*
 * Reports success or failure to the first BaseQuest found in the scene, if there is one.
 */
using UnityEngine;

public class CompleteBaseQuest : MonoBehaviour
{
    public void Complete(bool _success)
    {
        BaseQuest bq = FindObjectOfType<BaseQuest>();
        if (bq != null)
            bq.Completed(_success);
        
    }
}
