/*
 * Captures the local pose at Start and reapplies it each physics step, pinning the object to its
 * parent.
 */
using UnityEngine;

public class ForcedSetLocalPosition : MonoBehaviour
{
    Quaternion rot;
    Vector3 pos = Vector3.zero;

    void Start()
    {
        // A zero position counts as not yet captured, so OnDisable recaptures only in that case.
        if (pos == Vector3.zero)
        {
            pos = transform.localPosition;
            rot = transform.localRotation;
        }
    }

    void OnDisable()
    {
        Start();
    }

    void FixedUpdate()
    {
        transform.localPosition = pos;
        transform.localRotation = rot;
    }
}
