using UnityEngine;

/// <summary>
/// Marks a pedestrian spawn point.
/// </summary>
public class Peshehod_mark : MonoBehaviour
{
}
