using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Plays the engine's part: registers the build's scenes, loads the first one and runs frames for the commands
/// typed on standard input (click &lt;object name&gt;, key &lt;KeyCode&gt;, wait &lt;seconds&gt;, quit).
/// </summary>
static class Program
{
	static void Main()
	{
		Engine.RegisterScene("Menu", Scenes.BuildMenu);
		Engine.RegisterScene("Level1", Scenes.BuildLevel1);
		SceneManager.LoadScene(0);
		Engine.Run(0.5f);
		Status();

		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(new[] { ' ' }, 2);
			string arg = words.Length > 1 ? words[1].Trim() : "";
			switch (words[0])
			{
				case "":
					continue;
				case "quit":
					return;
				case "click":
					GameObject go = GameObject.Find(arg);
					if (go == null) { Console.WriteLine("not found: " + arg); continue; }
					Engine.Click(go);
					Engine.Frame();
					break;
				case "key":
					KeyCode key;
					if (!Enum.TryParse(arg, true, out key)) { Console.WriteLine("unknown key: " + arg); continue; }
					Engine.PressKey(key);
					Engine.Frame();
					break;
				case "wait":
					float seconds;
					if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) goto default;
					Engine.Run(seconds);
					break;
				default:
					Console.WriteLine("commands: click <object name>, key <KeyCode>, wait <seconds>, quit");
					continue;
			}
			Status();
		}
	}

	/// <summary>One line: the active scene, the panels now shown and an open dialog's question.</summary>
	static void Status()
	{
		var shown = Scenes.Panels.Where(p => p != null && p.activeInHierarchy).Select(p => p.name);
		DialogWindow dialog = UnityEngine.Object.FindObjectOfType<DialogWindow>();
		Console.WriteLine("[" + SceneManager.GetActiveScene().name + "] " + string.Join(" ", shown)
			+ (dialog != null ? " | DialogWindow: " + dialog.messageText.text + " (AcceptButton/DiscardButton)" : ""));
	}
}
