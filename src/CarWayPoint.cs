/*
 * Node in a car waypoint graph. list_otm holds the outgoing links, and GetNext picks one at
 * random, or returns this node when there are none. In the editor, Clone creates a linked sibling,
 * and the gizmos draw every link.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class CarWayPoint : MonoBehaviour
{
    [ContextMenu("Clone")]
    void CloneWaypoint()
    {
        // The copy starts with no links of its own and this node links to it, so a chain can be
        // built by cloning repeatedly.
        var wp = Instantiate(this, transform.position, transform.rotation);
        wp.list_otm.Clear();
        list_otm.Add(wp);
        wp.transform.SetParent(transform.parent);
        wp.gameObject.name = "Waypoint";
    }

    public enum Mark
    {
        none = 0,
        upper = 1,
        down = 2,
        left = 3,
        right = 4,

    }

    public Mark mark;
    public List<CarWayPoint> list_otm = new List<CarWayPoint>();

    void OnDrawGizmos()
    {
        // Drawn only while not playing; a null entry stops drawing of the remaining links.
        if (Application.isPlaying) return;

        Gizmos.color = new Color(1, 1, 1, 0.5f);
        Gizmos.DrawCube(transform.position, Vector3.one * 5);
        if (list_otm.Count > 0)
        {
            for (int i = 0; i < list_otm.Count; i++)
            {
                if (list_otm[i] == null) return;


                Gizmos.color = Color.green;
    
                var a = transform.position + Vector3.up;
                var b = list_otm[i].transform.position + Vector3.up;
                Gizmos.DrawLine(a, b);
 
                Gizmos.color = Color.blue;

                Vector3 ab = b - a;
                float len_ab = ab.magnitude;
                Vector3 normal_ab = ab / len_ab;

                // A small blue cube 3 units short of the linked node marks the link's direction.
                Gizmos.DrawCube(b - normal_ab * 3, Vector3.one);
             
            }
        }
    }

    
    public CarWayPoint GetNext()
    {
        if (list_otm == null)
            return this;

        if (list_otm.Count <= 0)
            return this;

        // Random.Range with int arguments excludes the upper bound, so any index from 0 to Count-1
        // can be chosen.
        return list_otm[Random.Range(0, list_otm.Count)];
    }
}
