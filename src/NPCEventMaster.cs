using UnityEngine;

public class NPCEventMaster : MonoBehaviour
{
    static private NPCEventMaster instance = null;
    /// <summary>
    /// Resolved lazily and cached; stays null if no NPCEventMaster exists in the scene, so callers
    /// would fail on member access.
    /// </summary>
    static public NPCEventMaster Instance
    {
        get
        {
            // instance will be null at startup, so we find it..
            if (instance == null) instance = FindObjectOfType<NPCEventMaster>();

            return instance;
        }
    }

    /// <summary>
    /// Public delegate fields: a plain assignment instead of += replaces every other subscriber.
    /// </summary>
    public System.Action<CharLife> OnNPCSpawned;
    public System.Action<CharLife, GameObject> OnNPCDamaged;
    public System.Action<CharLife> OnNPCDied;
}
