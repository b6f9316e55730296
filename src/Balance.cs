/*
 * Loads balance from PlayerPrefs with 1000 as the default, then every half second shows it in the
 * Text and saves it back.
 */
using UnityEngine;
using UnityEngine.UI;

public class Balance : MonoBehaviour
{
    public static int balance = 1000;
    Text txt;


    void Start()
    {
        balance = PlayerPrefs.GetInt("balance", balance);
        txt = GetComponent<Text>();
        InvokeRepeating("Work", 0, 0.5f);
    }

    void Work()
    {
        txt.text = "" + balance;
        PlayerPrefs.SetInt("balance", balance);
    }

}
