using UnityEngine;

/// <summary>
/// Puts a coloured arrow from the resource "Arrow" over a target; the arrow follows the target and
/// removes itself when the target is gone.
/// </summary>
public static class JoinArrow
{
    public enum ColorArrow
    {
        GREEN,
        RED,
    }

    const float npcHeight = 2.4f;
    const float carHeight = 3f;
    const float bigCarHeight = 4.5f;

    public static GameObject TargetArrowNPC(GameObject target, ColorArrow color)
    {
        return CreateArrow(target.transform, color, npcHeight);
    }

    public static void TargetArrowCar(GameObject car, ColorArrow color, bool isBigCar)
    {
        CreateArrow(car.transform, color, isBigCar ? bigCarHeight : carHeight);
    }

    static GameObject CreateArrow(Transform target, ColorArrow color, float height)
    {
        GameObject prefab = Resources.Load<GameObject>("Arrow");
        GameObject arrow = Object.Instantiate(prefab, target.position + Vector3.up * height, Quaternion.identity);
        MeshRenderer meshRenderer = arrow.GetComponentInChildren<MeshRenderer>();
        meshRenderer.material.color = color == ColorArrow.GREEN ? Color.green : Color.red;
        arrow.GetComponent<ArrowAnimation>().UpdateNewArrowPosition(target, height);
        return arrow;
    }
}
