/*
 * Holds a URL, which MainMenu sets for its link buttons, and a label text; OnClick writes an
 * error-level log entry.
 */
using System;
using UnityEngine;

public class OpenURL : MonoBehaviour
{
	public String analText;

    public string URL = "https://www.facebook.com/exampleapps";
	
	public void OnClick()
	{
        Debug.LogError("调用了....OpenURL.OnClick() ");
    }
}
