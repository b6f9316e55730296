using UnityEngine;

/// <summary>
/// A weapon a character carries in its children; the weapon's object is the damage source it reports, so the
/// victim can find the carrier above it.
/// </summary>
public class Weapon : MonoBehaviour
{
}
