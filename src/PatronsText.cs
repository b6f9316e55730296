using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the ammo count on its Text each frame; the count is the player's shotgun shells.
/// </summary>
public class PatronsText : MonoBehaviour
{
	public static int patronsCount {
		get { return CharParameters_Kostil.inst.InventarPatronsShotgun; }
		set { CharParameters_Kostil.inst.InventarPatronsShotgun = value; }
	}

	void Update ()
	{
		GetComponent<Text> ().text = "" + patronsCount;
	}
}
