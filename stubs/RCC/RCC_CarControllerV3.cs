// Stand-in for the third-party car controller: no driving model, only the registry of cars and the AI flag the game reads.
using System.Collections.Generic;
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour
{
    // Transforms of every enabled car controller.
    public static List<Transform> listCarControllers = new List<Transform>();

    public bool AIController;

    void OnEnable()
    {
        listCarControllers.Add(transform);
    }

    void OnDisable()
    {
        listCarControllers.Remove(transform);
    }

    /// <summary>
    /// The nearest enabled car within distance of position, or null.
    /// </summary>
    public static RCC_CarControllerV3 CompareDistanceToCar(Vector3 position, float distance)
    {
        Transform nearest = null;
        float nearestSqr = distance * distance;
        foreach (Transform car in listCarControllers)
        {
            float sqr = (car.position - position).sqrMagnitude;
            if (sqr <= nearestSqr)
            {
                nearest = car;
                nearestSqr = sqr;
            }
        }
        return nearest ? nearest.GetComponent<RCC_CarControllerV3>() : null;
    }
}
