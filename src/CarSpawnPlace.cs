using UnityEngine;

/// <summary>
/// Marks a parked car spawn place.
/// </summary>
public class CarSpawnPlace : MonoBehaviour
{
}
