/*
 * Extends the base generator so that each spawned object that has a StayCar receives the id
 * reported by the base spawn call. Every spawned object is then announced through
 * TrafficEventMaster.OnCarSpawned with its CarLife.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class EmptyCarsGenerator : Generator
{
    protected override void Start()
    {
        base.Start();
        SpawnAndHideAllObjects(prefabs);
    }

    protected override Transform SpawnNewObject(Transform point, out bool isInstance)
    {
        int id = 0;
        // The base overload with the extra out parameter supplies the id, which is copied into
        // StayCar only when that component exists.
        Transform t = base.SpawnNewObject(point, out id, out isInstance);

        if (t.gameObject.GetComponent<StayCar>())
        {
            t.gameObject.GetComponent<StayCar>().ID = id;
        }

        if (TrafficEventMaster.Instance.OnCarSpawned != null)
        {
            TrafficEventMaster.Instance.OnCarSpawned.Invoke(t.GetComponent<CarLife>());
        }
        return t;
    }

    protected override IEnumerator SpawnObjects()
    {
        return base.SpawnObjects();
    }

    public override void StartGenerate()
    {
        base.StartGenerate();
    }

    public override void StopGenerate()
    {
        base.StopGenerate();
    }
}
