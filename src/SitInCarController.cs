using UnityEngine;

/// <summary>
/// The seat of a car. A character seated here rides in Vehicle, which is the seat's root object when left unset.
/// </summary>
public class SitInCarController : MonoBehaviour
{
    public GameObject Vehicle;

    void Awake()
    {
        if (Vehicle == null)
            Vehicle = transform.root.gameObject;
    }
}
