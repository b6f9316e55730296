/*
 * Lazily loads one shared asset from Resources and returns a random prefab of the requested NPC
 * type.
 */
using UnityEngine;

/// <summary>
/// The NPC prefabs by type, loaded from the resource "NpcAsset".
/// </summary>
public class NpcAsset : ScriptableObject
{
    private static NpcAsset instance;

    public static NpcAsset Instance
    {
        get
        {
            // Cached after a successful load; while the load returns null, each access tries
            // Resources again.
            if (instance == null)
                instance = Resources.Load<NpcAsset>("NpcAsset");
            return instance;
        }
    }

    public GameObject[] footPassangers;

    public Transform GetRandomNpc(NpcTypes.NpcType type)
    {
        GameObject[] npcs = null;
        switch (type)
        {
            case NpcTypes.NpcType.footPassangers:
                npcs = footPassangers;
                break;
        }
        // Random.Range with int bounds excludes the upper one, so for example three prefabs give
        // index 0, 1 or 2.
        return npcs[Random.Range(0, npcs.Length)].transform;
    }
}
