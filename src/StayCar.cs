using UnityEngine;

/// <summary>
/// A parked car the player can enter; SwitchCar swaps it for the drivable car of the same ID.
/// </summary>
public class StayCar : MonoBehaviour
{
    // Index of the prefab it was spawned from, set by EmptyCarsGenerator.
    public int ID;

    /// <summary>
    /// The nearest parked car within distance of position, or null.
    /// </summary>
    public static StayCar CompareDistanceToCar(Vector3 position, float distance)
    {
        StayCar nearest = null;
        float nearestSqr = distance * distance;
        foreach (StayCar car in FindObjectsOfType<StayCar>())
        {
            float sqr = (car.transform.position - position).sqrMagnitude;
            if (sqr <= nearestSqr)
            {
                nearest = car;
                nearestSqr = sqr;
            }
        }
        return nearest;
    }
}
