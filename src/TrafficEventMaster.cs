/*
 * Scene-wide holder of traffic event hooks, reached through Instance, which searches the scene on
 * first access or after the cached object is destroyed.
 */
using UnityEngine;

public class TrafficEventMaster : MonoBehaviour
{
    static private TrafficEventMaster instance = null;
    static public TrafficEventMaster Instance
    {
        get
        {
            // instance will be null at startup, so we find it..
            if (instance == null) instance = FindObjectOfType<TrafficEventMaster>();

            return instance;
        }
    }

    public System.Action<CarLife, GameObject> OnCarDamaged;
    public System.Action<CarLife> OnCarDestroyed;
    public System.Action<CarLife> OnCarSpawned;
    /// <summary>
    /// These are plain delegate fields, so invokers null-check them first, as EmptyCarsGenerator
    /// does for OnCarSpawned.
    /// </summary>
    public System.Action<CarLife, CarLife> OnCarCollision;
}
