/*
 * Subscribes three handlers to NPCEventMaster's spawn, damage and death hooks at Start and removes
 * them on destroy. Only the damage handler acts, logging an error entry on each call.
 */
using UnityEngine;

public class NPCEventListener : MonoBehaviour
{
    void Start()
    {
        // Start needs a master in the scene; Instance looks one up on first use.
        NPCEventMaster.Instance.OnNPCSpawned += OnNPCSpawned;
        NPCEventMaster.Instance.OnNPCDamaged += OnNPCDamaged;
        NPCEventMaster.Instance.OnNPCDied += OnNPCDied;
    }

    void OnDestroy()
    {
        // The master may already be destroyed when this listener is destroyed.
        if (NPCEventMaster.Instance == null)
            return;
        NPCEventMaster.Instance.OnNPCSpawned -= OnNPCSpawned;
        NPCEventMaster.Instance.OnNPCDamaged -= OnNPCDamaged;
        NPCEventMaster.Instance.OnNPCDied -= OnNPCDied;
    }

    void OnNPCDied(CharLife charLife)
    {
    }

    void OnNPCDamaged(CharLife charLife, GameObject source)
    {
        Debug.LogError("NPCEventListener OnNPCDamaged");
    }

    void OnNPCSpawned(CharLife charLife)
    {
    }
}
