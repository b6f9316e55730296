using UnityEngine;

namespace Quest.Racing
{
    /// <summary>
    /// Marks a race; cars under it offer no entry to the player.
    /// </summary>
    public class CarRacing : MonoBehaviour
    {
    }
}
