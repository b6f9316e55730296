using UnityEngine;

/// <summary>
/// Marks its object on the map while enabled.
/// </summary>
public class IndicateObjOnMap : MonoBehaviour
{
}
