/*
 * Asks JoinArrow for an arrow at Start and destroys that arrow when this component is destroyed.
 */
using UnityEngine;
public class TargetArrowNPC : MonoBehaviour
{
    public JoinArrow.ColorArrow type;
    private GameObject _arrow;
    void Start()
    {
        _arrow = JoinArrow.TargetArrowNPC(this.gameObject, type);
    }
    void OnDestroy()
    {
        Destroy(_arrow);
    }
}
