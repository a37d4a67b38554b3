// The start: does Unity's part and no more. It registers the scenes, loads "preload", steps frames at
// the host's fixed rate, takes the player's keys from standard input and prints what changes.
//
// Input, one command a line:  down KEY | up KEY  (KeyCode names: W, A, S, D, Return, Space, UpArrow,
// Escape...), wait SECONDS, quit. End of input quits too. Each key command lasts one frame.
// The game's own log (Debug.Log) goes to Player.log in the save folder, as in a Unity build.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
	static TextWriter output;
	static readonly Dictionary<string, string> shown = new Dictionary<string, string>();
	static bool quitting;

	static int Main()
	{
		output = Console.Out;
		StreamWriter log = new StreamWriter(Path.Combine(Host.PersistentDataPath, "Player.log")) { AutoFlush = true };
		Console.SetOut(log);
		Application.quitting += () => quitting = true;
		Scenes.Register();
		SceneManager.LoadScene("preload");
		Report();

		string line;
		while (!quitting && (line = Console.In.ReadLine()) != null)
		{
			string[] word = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (word.Length == 0 || word[0].StartsWith("#"))
			{
				continue;
			}
			KeyCode key;
			float seconds;
			if ((word[0] == "down" || word[0] == "up") && word.Length == 2 && Enum.TryParse(word[1], true, out key))
			{
				Host.SetKey(key, word[0] == "down");
				Frame();
			}
			else if (word[0] == "wait" && word.Length == 2 && float.TryParse(word[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds))
			{
				for (int i = Mathf.RoundToInt(seconds / Host.FrameTime); i > 0 && !quitting; i--)
				{
					Frame();
				}
			}
			else if (word[0] == "quit")
			{
				break;
			}
			else
			{
				output.WriteLine("? " + line.Trim() + "   (down KEY, up KEY, wait SECONDS, quit)");
			}
		}
		output.WriteLine("bye");
		log.Dispose();
		return Host.Exceptions.Count > 0 ? 1 : 0;
	}

	static void Frame()
	{
		int errors = Host.Exceptions.Count;
		Host.Step();
		for (int i = errors; i < Host.Exceptions.Count; i++)
		{
			Show("error", Host.Exceptions[i].GetType().Name + ": " + Host.Exceptions[i].Message, true);
		}
		Report();
	}

	// What the player would see (and hear) change: scene, phase, money, HP, the chase, the music, the
	// compass, the menu focus and the texts of the loading and end screens and of the notices.
	static void Report()
	{
		Show("scene", SceneManager.GetActiveScene().name);
		GameManager gm = GameManager.Instance;
		if (gm != null)
		{
			Show("phase", gm.currentPhase + (gm.player != null && gm.isPaused ? ", paused" : ""));
			Show("money", gm.strMoneyWMultiplier() + "  bank " + gm.strBank());
			Show("chase", gm.getChaseStatus() ? "on, " + UnityEngine.Object.FindObjectsOfType<Enemy>().Length + " police cars" : "off");
			Show("crew", gm.playerCarPopulated ? gm.getCrewCount() + " robbers aboard" : "none");
			AudioSource music = SoundManager.Instance != null ? SoundManager.Instance.musicSource : null;
			if (music != null && music.clip != null)
			{
				Show("music", music.clip.name + (music.isPlaying ? (SoundManager.Instance.fadeOut ? ", fading out" : "") : music.time > 0f ? ", paused" : ", stopped"));
			}
			if (gm.player != null)
			{
				Show("hp", gm.strHealth());
				CompassTarget compass = gm.player.GetComponent<CompassTarget>();
				if (compass != null && compass.pointMeTarget != null && compass.pointMeTarget.activeSelf && gm.getTargetPlaceNameClean().Length > 0)
				{
					float away = Vector3.Distance(compass.getCurrentGoal(), gm.player.transform.position);
					int step = away < 50f ? 10 : 50;
					int metres = Mathf.RoundToInt(away / step) * step;
					Show("compass", gm.getTargetPlaceNameClean() + " " + metres + "m");
				}
			}
		}
		foreach (ButtonScriptCS button in UnityEngine.Object.FindObjectsOfType<ButtonScriptCS>())
		{
			if (button.active && button.myText != null)
			{
				Show("focus", button.myText.text);
			}
		}
		Show("screen", Texts("LevelName", "GeneralInfo", "Guide", "GameOverTitle", "ResultTitles+ResultContent"));
		Show("notice", Texts("Otsikko+Teksti"));
	}

	// The texts shown on the loading and end screens, by object name; "A+B" puts the lines of two
	// columns side by side: "LOOT $420, ROBBERIES 1/1, ...".
	static string Texts(params string[] names)
	{
		List<string> shownTexts = new List<string>();
		foreach (string name in names)
		{
			List<string[]> columns = new List<string[]>();
			foreach (string part in name.Split('+'))
			{
				GameObject go = GameObject.Find(part);
				TextMesh text = go != null ? go.GetComponent<TextMesh>() : null;
				if (text != null)
				{
					columns.Add(text.text.Split('\n'));
				}
			}
			List<string> rows = new List<string>();
			for (int i = 0; columns.Count > 0 && i < columns[0].Length; i++)
			{
				string row = string.Empty;
				foreach (string[] column in columns)
				{
					row += (i < column.Length ? " " + column[i] : "");
				}
				if (row.Trim().Length > 0)
				{
					rows.Add(row.Trim());
				}
			}
			if (rows.Count > 0)
			{
				shownTexts.Add(string.Join(", ", rows));
			}
		}
		return string.Join(" | ", shownTexts);
	}

	static void Show(string what, string value, bool always = false)
	{
		string before = null;
		if (shown.TryGetValue(what, out before) && before == value && !always)
		{
			return;
		}
		shown[what] = value;
		if (value.Length > 0 || before != null)
		{
			output.WriteLine(string.Format("{0,8:0.00}  {1}: {2}", Time.realtimeSinceStartup, what, value));
		}
	}
}
