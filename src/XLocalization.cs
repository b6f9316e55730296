using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Texts by key from a key=value resource; a key with no text is given back as it is, since callers
/// also pass plain English phrases.
/// </summary>
public static class XLocalization
{
	private static Dictionary<string, string> texts;

	public static void Load (string resource)
	{
		texts = new Dictionary<string, string> ();
		foreach (string line in Resources.Load<TextAsset> (resource).text.Split ('\n')) {
			int separator = line.IndexOf ('=');
			if (separator > 0)
				texts [line.Substring (0, separator).Trim ()] = line.Substring (separator + 1).Trim ();
		}
	}

	public static string Get (string key)
	{
		if (texts == null)
			Languages.Init ();

		string text;
		return texts.TryGetValue (key, out text) ? text : key;
	}
}
