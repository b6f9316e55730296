/*
 * Each physics step sets Detect to whether any collider on the mask layers overlaps a sphere of
 * the given radius centred 5 units in front of this object. The green gizmo draws that same
 * sphere.
 */
using UnityEngine;

public class AICarTrigger : MonoBehaviour
{
    bool _detect;

    public LayerMask mask;
    [Range(0, 100), SerializeField]
    public float stoppingChance;

    [SerializeField]
    public float radius = 3;

    public bool Detect
    {
        get { return _detect; }
        set { _detect = value; }
    }

    void FixedUpdate()
    {
        _detect = Check();
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position + transform.forward * 5, radius);
    }

    bool Check()
    {
        Collider[] cols = Physics.OverlapSphere(transform.position + transform.forward * 5, radius, mask.value);
        if (cols.Length > 0)
            return true;
        else
            return false;
    }
}
