using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the ammo count on its Text each frame.
/// </summary>
public class PatronsText : MonoBehaviour
{
	public static int patronsCount;

	void Update ()
	{
		GetComponent<Text> ().text = "" + patronsCount;
	}
}
