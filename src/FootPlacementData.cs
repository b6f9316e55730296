using UnityEngine;

/// <summary>
/// A foot of the body: each fixed step a short ray down from just above the foot tells whether it is in the air
/// (onGraund 0), on the ground (1) or sunk below the ground's surface (2).
/// </summary>
public class FootPlacementData : MonoBehaviour
{
    const float RayStart = 0.5f;      // the ray starts this high above the foot
    const float GroundDistance = 0.1f; // ground up to this far below the foot counts as standing on it
    const int GroundLayers = 1;        // the Default layer

    public int onGraund;

    void FixedUpdate()
    {
        RaycastHit hit;
        if (Physics.Raycast(transform.position + Vector3.up * RayStart, Vector3.down, out hit, RayStart + GroundDistance, GroundLayers))
            onGraund = hit.point.y > transform.position.y ? 2 : 1;
        else
            onGraund = 0;
    }

    /// <summary>
    /// The share of the body's weight on this foot: all of it while the foot touches the ground, none in the air.
    /// </summary>
    public float GetCurrentFootWeight()
    {
        return onGraund == 0 ? 0f : 1f;
    }
}
