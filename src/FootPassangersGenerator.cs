/*
 * Keeps a bounded set of footPassangers NPCs around the main camera. Start collects the child
 * transforms as spawn points and strips their mesh renderers. StartGenerate runs a coroutine that,
 * every spawnInterval, destroys tracked NPCs beyond destroyDistance, then fills up to limit from
 * points within spawnDistance that the camera cannot see well and that have no car or character
 * within 5 units. Each new NPC is announced through NPCEventMaster.OnNPCSpawned and dropped onto
 * ground found within 3 units below.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class FootPassangersGenerator : MonoBehaviour
{
    public bool enableOnStart;

    /// <summary>
    /// Filled once in Start; when it is empty, StartGenerate returns without starting anything.
    /// </summary>
    private List<Transform> spawnPoints = new List<Transform>();

    /// <summary>
    /// NPCs created here; entries destroyed elsewhere turn null and are pruned in
    /// DestroyFarObjects.
    /// </summary>
    private List<Transform> spawnedObjects = new List<Transform>();

    public int limit = 6;

    public float spawnDistance = 100f;

    /// <summary>
    /// Larger than spawnDistance, so a new NPC, placed under 100 units from the camera, is only
    /// culled after the camera has moved it more than 20 units further away.
    /// </summary>
    public float destroyDistance = 120f;

    private float spawnInterval = 0.5f;

    /// <summary>
    /// Scratch list that GetSpawnPoint clears and refills on each call.
    /// </summary>
    private List<Transform> pointsToSpawn = new List<Transform>();

    private Coroutine spawnCoroutine;


    protected virtual void Start()
    {
        if (GetComponent<MeshRenderer>() != null)
        {
            Destroy(GetComponent<MeshRenderer>());
        }

        // Get all available points.
        spawnPoints.AddRange(GetComponentsInChildren<Transform>());
        // Remove parent and only child transforms are available.
        spawnPoints.Remove(transform);
        // Setting up renderers of all spawn points for didnt use MeshRenderers.
        foreach (Transform point in spawnPoints)
        {
            if (point.GetComponent<MeshRenderer>() != null)
            {
                Destroy(point.GetComponent<MeshRenderer>());
            }
        }

        if (enableOnStart)
        {
            StartGenerate();
        }
    }

    protected virtual IEnumerator SpawnObjects()
    {
        while (true)
        {
            // Destroying far objects.
            DestroyFarObjects();

            // If spawned objects count is less than our limit, spawn new one.
            if (spawnedObjects.Count < limit)
            {
                // How much NPC we need spawn.
                int counter = limit - spawnedObjects.Count;

                // Calculate some variables once before loop.
                Camera cam = Camera.main;
                // Captured once per batch: visibility line casts use this position for the whole
                // batch, while the distance filter in GetSpawnPoint reads the live camera.
                Vector3 cameraPosition = cam.transform.position;

                // Spawn all NPC to the level.
                for (int i = 0; i < counter; i++)
                {
                    Transform targetPoint = null;
                    if (GetSpawnPoint(cam, spawnDistance, out targetPoint, cameraPosition))
                    {
                        Transform npc = SpawnNewObject(targetPoint);
                        if (NPCEventMaster.Instance.OnNPCSpawned != null)
                        {
                            NPCEventMaster.Instance.OnNPCSpawned.Invoke(npc.GetComponent<CharLife>());
                        }

                        Vector3 alignedPosition = npc.position;
                        // On a miss Align leaves the position unchanged, so the NPC stays where it
                        // was spawned.
                        if (Align(npc, out alignedPosition))
                        {
                            npc.position = alignedPosition;
                        }
                    }
                    else
                    {
                        // A failed pick repeats the same slot, so the loop keeps trying every 0.1
                        // s until counter NPCs are placed, and with no usable point it stays in
                        // this loop.
                        i--;
                    }
                    yield return new WaitForSeconds(0.1f);
                }
            }

            // Spawn NPC with given seconds.
            yield return new WaitForSeconds(spawnInterval);
        }
    }

    private void DestroyFarObjects()
    {
        for (int i = 0; i < spawnedObjects.Count; i++)
        {
            // Unity's == null is also true for destroyed objects, so NPCs removed elsewhere are
            // dropped here without another Destroy.
            if (spawnedObjects[i] == null)
            {
                spawnedObjects.RemoveAt(i);
                i--;
            }
            else if (Vector3.Distance(spawnedObjects[i].position, Camera.main.transform.position) > destroyDistance)
            {
                if (spawnedObjects[i] != null)
                {
                    Destroy(spawnedObjects[i].gameObject);
                }
                // Removal followed by i-- keeps the index on the element that slid into this slot.
                spawnedObjects.RemoveAt(i);
                i--;
            }
        }
    }

    /// <summary>
    /// Same as the point overload but with an explicit pose; both record the instance so
    /// DestroyFarObjects can cull it.
    /// </summary>
    protected virtual Transform SpawnNewObject(Vector3 position, Quaternion rotation)
    {
        Transform objectToSpawn = NpcAsset.Instance.GetRandomNpc(NpcTypes.NpcType.footPassangers);
        Transform newObj = Instantiate(objectToSpawn, position, rotation);
        spawnedObjects.Add(newObj);
        return newObj;
    }

    protected virtual Transform SpawnNewObject(Transform point)
    {
        Transform objectToSpawn = NpcAsset.Instance.GetRandomNpc(NpcTypes.NpcType.footPassangers);
        Transform newObj = Instantiate(objectToSpawn, point.position, point.rotation);
        spawnedObjects.Add(newObj);
        return newObj;
    }

    /// <summary>
    /// Gathers points within spawnDistance of the camera (sqrMagnitude under 10000 at the default
    /// 100) that pass CheckVisibility, then picks one at random. Only that single pick is tested
    /// for free space, so a blocked pick returns false instead of trying another point.
    /// </summary>
    protected bool GetSpawnPoint(Camera relativeTo, float radius, out Transform spawnPoint, Vector3 cameraPosition)
    {
        pointsToSpawn.Clear();
        spawnPoint = null;
        int count = spawnPoints.Count;

        // Check is each spawn point is available for use.
        for (int i = 0; i < count; i++)
        {
            // Square magnitude is cheaper than Euclidian distance
            if (((spawnPoints[i].position - relativeTo.transform.position).sqrMagnitude < spawnDistance * spawnDistance) &&
                CheckVisibility(relativeTo, spawnPoints[i], cameraPosition))
            {
                pointsToSpawn.Add(spawnPoints[i]);
            }
        }

        // Choose random spawn point from available.
        if (pointsToSpawn.Count > 0)
        {
            spawnPoint = pointsToSpawn[Random.Range(0, pointsToSpawn.Count)];
            if (CheckSpaceIsFree(spawnPoint.position))
            {
                return true;
            }
        }
        return false;
    }

    protected bool CheckSpaceIsFree(Vector3 targetPoint)
    {


        // The helper returns true when any listed transform is within the radius, so a true result
        // here means the spot is occupied.
        bool isVehiclesNear = GTAUtility.CheckSpaceIsFree(targetPoint, 5f,
                RCC_CarControllerV3.listCarControllers);
        if (isVehiclesNear)
        {
            return false;
        }
        bool isCharsNear = GTAUtility.CheckSpaceIsFree(targetPoint, 5f,
                CharLife.charTransforms);
        if (isCharsNear)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// A point qualifies when it is outside the viewport, or in view but farther than half
    /// spawnDistance (50 units by default), or in view and near but with a non-trigger collider
    /// between it and the camera. Only an in-view point within that half distance with a clear line
    /// fails.
    /// </summary>
    protected bool CheckVisibility(Camera cam, Transform point, Vector3 cameraPosition)
    {
        bool isInViewport = GTAUtility.TransformInViewport(point, cam);

        // If object is not visible on camera return true.
        if (!isInViewport)
        {
            return true;
        }

        // If object distance from camera position is bigger than 1/2 of spawn distance return true.
        Vector3 d = point.position - cameraPosition;
        bool isFarEnough = d.sqrMagnitude > (spawnDistance * 0.5f) * (spawnDistance * 0.5f);
        if (isInViewport && isFarEnough)
        {
            return true;
        }

        // If object is not visible by line cast between camera and point return true.
        bool isHidden = Physics.Linecast(cameraPosition, point.position, Physics.AllLayers, QueryTriggerInteraction.Ignore);
        if (isInViewport && isHidden)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Align position to ground so spawned objects stand on the surface below them.
    /// </summary>
    protected bool Align(Transform t, out Vector3 newPosition)
    {
        newPosition = t.position;
        RaycastHit hit;
        // Casts 3 units down from the current position; a miss returns false with the position
        // unchanged.
        if (Physics.Raycast(t.position, Vector3.down, out hit, 3f))
        {
            newPosition = hit.point;
            return true;
        }
        return false;
    }

    public virtual void StartGenerate()
    {
        if (spawnPoints.Count == 0)
        {
            return;
        }
        // Stopping first means a second call restarts the loop rather than running two loops at
        // once.
        StopGenerate();
        spawnCoroutine = StartCoroutine(SpawnObjects());
    }

    public virtual void StopGenerate()
    {
        if (spawnCoroutine != null)
            StopCoroutine(spawnCoroutine);
    }
}
