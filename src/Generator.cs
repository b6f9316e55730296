using System.Collections.Generic;
using UnityEngine;
using System.Collections;

/// <summary>
/// Spawns copies of its prefabs at its child points near the main camera and out of its sight, up
/// to limit, reusing hidden copies first; copies beyond hideDistance are hidden again.
/// </summary>
public class Generator : MonoBehaviour
{
    public Transform[] prefabs;

    public bool enableOnStart;

    public int limit = 10;

    public float spawnDistance = 100f;

    public float hideDistance = 120f;

    // Nothing within this radius of a point (cars, characters, spawned copies) may be there.
    public float freeRadius = 5f;

    public float spawnInterval = 0.5f;

    protected List<Transform> spawnPoints = new List<Transform>();

    protected List<Transform> spawnedObjects = new List<Transform>();

    private List<Transform> hiddenObjects = new List<Transform>();

    private Dictionary<Transform, int> prefabIds = new Dictionary<Transform, int>();

    private Coroutine spawnCoroutine;

    protected virtual void Start()
    {
        spawnPoints.AddRange(GetComponentsInChildren<Transform>());
        spawnPoints.Remove(transform);

        if (enableOnStart)
        {
            StartGenerate();
        }
    }

    /// <summary>
    /// Makes one hidden copy of each prefab for the pool.
    /// </summary>
    protected void SpawnAndHideAllObjects(Transform[] objects)
    {
        for (int i = 0; i < objects.Length; i++)
        {
            Transform t = Instantiate(objects[i]);
            prefabIds[t] = i;
            t.gameObject.SetActive(false);
            hiddenObjects.Add(t);
        }
    }

    protected virtual Transform SpawnNewObject(Transform point, out bool isInstance)
    {
        int id;
        return SpawnNewObject(point, out id, out isInstance);
    }

    /// <summary>
    /// Shows a random hidden copy at the point (isInstance true), or, with none left, instantiates a
    /// random prefab there. id is the index of the copy's prefab.
    /// </summary>
    protected Transform SpawnNewObject(Transform point, out int id, out bool isInstance)
    {
        Transform t;
        isInstance = hiddenObjects.Count > 0;
        if (isInstance)
        {
            t = hiddenObjects[Random.Range(0, hiddenObjects.Count)];
            hiddenObjects.Remove(t);
            t.position = point.position;
            t.rotation = point.rotation;
            t.gameObject.SetActive(true);
        }
        else
        {
            int index = Random.Range(0, prefabs.Length);
            t = Instantiate(prefabs[index], point.position, point.rotation);
            prefabIds[t] = index;
        }
        id = prefabIds[t];
        spawnedObjects.Add(t);
        return t;
    }

    protected virtual IEnumerator SpawnObjects()
    {
        while (true)
        {
            yield return new WaitForSeconds(spawnInterval);

            HideFarObjects();

            Camera cam = Camera.main;
            while (spawnedObjects.Count < limit)
            {
                Transform point = GetSpawnPoint(cam);
                if (point == null)
                    break;
                bool isInstance;
                SpawnNewObject(point, out isInstance);
            }
        }
    }

    /// <summary>
    /// Destroyed copies are dropped; far ones go back to the pool.
    /// </summary>
    void HideFarObjects()
    {
        Vector3 cameraPosition = Camera.main.transform.position;
        for (int i = spawnedObjects.Count - 1; i >= 0; i--)
        {
            Transform t = spawnedObjects[i];
            if (t == null)
            {
                spawnedObjects.RemoveAt(i);
            }
            else if ((t.position - cameraPosition).sqrMagnitude > hideDistance * hideDistance)
            {
                t.gameObject.SetActive(false);
                spawnedObjects.RemoveAt(i);
                hiddenObjects.Add(t);
            }
        }
    }

    /// <summary>
    /// A random point within spawnDistance of the camera, off screen or behind a collider, with
    /// free space around it; null when there is none.
    /// </summary>
    Transform GetSpawnPoint(Camera cam)
    {
        Vector3 cameraPosition = cam.transform.position;
        List<Transform> points = new List<Transform>();
        foreach (Transform point in spawnPoints)
        {
            Vector3 position = point.position;
            if ((position - cameraPosition).sqrMagnitude < spawnDistance * spawnDistance &&
                (!GTAUtility.TransformInViewport(point, cam) || Physics.Linecast(cameraPosition, position, Physics.AllLayers, QueryTriggerInteraction.Ignore)) &&
                !GTAUtility.CheckSpaceIsFree(position, freeRadius, RCC_CarControllerV3.listCarControllers) &&
                !GTAUtility.CheckSpaceIsFree(position, freeRadius, CharLife.charTransforms) &&
                !GTAUtility.CheckSpaceIsFree(position, freeRadius, spawnedObjects))
            {
                points.Add(point);
            }
        }
        return points.Count > 0 ? points[Random.Range(0, points.Count)] : null;
    }

    public virtual void StartGenerate()
    {
        StopGenerate();
        spawnCoroutine = StartCoroutine(SpawnObjects());
    }

    public virtual void StopGenerate()
    {
        if (spawnCoroutine != null)
        {
            StopCoroutine(spawnCoroutine);
            spawnCoroutine = null;
        }
    }
}
