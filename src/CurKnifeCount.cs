/*
 * Every frame, copies one inventory counter from CharParameters_Kostil.inst into the Text
 * component on the same GameObject, so the label follows the counter without events. The type
 * string picks the counter. It must match exactly, case included, and a value matching no branch
 * leaves the text as it was.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurKnifeCount : MonoBehaviour {

    Text txt;
    /// <summary>
    /// Defaults to knife. The recognised values are knife, gun, shotgun, ak47, rpg, ammo_armor,
    /// aid, energetic, grenades and molotov.
    /// </summary>
    public string type="knife";
	// Update is called once per frame
	void Update () {
        // The chain is checked again each frame, so changing type at runtime switches the shown
        // counter on the next Update.
        if (type == "knife")
        {
            GetComponent<Text>().text = "" + CharParameters_Kostil.inst.InventarKnife;
        }
        else if (type == "gun")
            {
                GetComponent<Text>().text = "" + CharParameters_Kostil.inst.InventarPatronsPistol;
            }
            else if (type == "shotgun")
                    {
                        GetComponent<Text>().text = "" + CharParameters_Kostil.inst.InventarPatronsShotgun;
                     }
                    else if (type == "ak47")
                        {

                            GetComponent<Text>().text = "" + CharParameters_Kostil.inst.InventarPatronsVintovka;
                         }


                        else if (type == "rpg")
                            {

                                GetComponent<Text>().text = "" + CharParameters_Kostil.inst.InventarPatronsRockets;
                            }

                                else if (type == "ammo_armor")
                                    {

                                        GetComponent<Text>().text = "" + CharParameters_Kostil.inst.InventarArmor;
                                    }

                                else if (type == "aid")
                                    {

                                        GetComponent<Text>().text = "" + CharParameters_Kostil.inst.InventarAids;
                                    }

                                else if (type == "energetic")
                                    {

                                        GetComponent<Text>().text = "" + CharParameters_Kostil.inst.InventarEnergetics;
                                    }

                                else if (type == "grenades")
                                    {

                                        GetComponent<Text>().text = "" + CharParameters_Kostil.inst.InventarGrenades;
                                    }

                                else if (type == "molotov")
                                    {

                                        GetComponent<Text>().text = "" + CharParameters_Kostil.inst.InventarMolotov;
                                    }
	}
}
