/*
 * Shows the progress of the scene load held in async on the first active Text whose text is
 * exactly Loading...; a progress of 0.45 reads Loading 45%.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LevelLoadingProgress : MonoBehaviour
{
	
	private Text txtLoading;

	public static AsyncOperation async;

	private void Awake ()
	{
		txtLoading = null;
		Text[] all = (Text[])UnityEngine.Object.FindObjectsOfType(typeof(Text));
		foreach (Text item in all)
			if (item.text == "Loading...")
			{
				txtLoading = item;
				break;
			}
		return;
	}

	private void Update()
	{
		if ((async!=null)&&(!async.isDone)&&(txtLoading!=null))
		{
			txtLoading.text = "Loading " + (int)(async.progress*100) + "%";
		}
	}
}
