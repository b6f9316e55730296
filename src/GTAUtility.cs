using System.Collections.Generic;
using UnityEngine;

public class GTAUtility : MonoBehaviour
{
    public static bool TransformInViewport(Transform t, Camera cam)
    {
        // Screen-space check in pixels; z > 0 rejects points behind the camera, whose projected x
        // and y can still fall on screen.
        Vector3 screenPoint = cam.WorldToScreenPoint(t.position);
        if (screenPoint.z > 0 && // it is in front of the camera
                        screenPoint.x > 0 && screenPoint.x < Screen.width && // it is within the horizontal space
                        screenPoint.y > 0 && screenPoint.y < Screen.height) // it is within the vertical space
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns true when any transform lies within radiuse, boundary included; an empty list gives
    /// false.
    /// </summary>
    public static bool CheckSpaceIsFree(Vector3 targetPoint, float radiuse, List<Transform> listTransform)
    {
        float squareRadiuse = radiuse * radiuse;
        for (int i = 0, length = listTransform.Count; i < length; i++)
        {
            if (((targetPoint - listTransform[i].position).sqrMagnitude) <= squareRadiuse)
            {
                return true;
            }
        }

        return false;
    }
}
