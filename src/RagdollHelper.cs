using UnityEngine;

/// <summary>
/// The ragdoll of a character: the bone rigidbodies below this object are kinematic (carried by the body) until
/// the character is ragdolled, then physical.
/// </summary>
public class RagdollHelper : MonoBehaviour
{
    bool isRagdolled;

    public bool ragdolled
    {
        get { return isRagdolled; }
        set
        {
            isRagdolled = value;
            foreach (Rigidbody bone in GetComponentsInChildren<Rigidbody>())
            {
                if (bone.gameObject != gameObject)
                    bone.isKinematic = !value;
            }
        }
    }

    void Awake()
    {
        ragdolled = false;
    }

    public void ActivateRagdoll()
    {
        ragdolled = true;
    }
}
