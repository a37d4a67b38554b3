using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// Persistent keeper of the challenge (arena) records, saved in challengeInfo.dat, and of the
/// short notices shown on top of the game: XP gained and the robbers' shouts.
/// </summary>
public class ChallengeManager : MonoBehaviour {
	public static ChallengeManager Instance = null;

	// Notice texts: the title ("XP GAINED!") and the line under it ("+120", or what a robber shouts).
	public TextMesh ilmoitusOtsikko;
	public TextMesh ilmoitusTeksti;
	// Seconds a notice stays up; real time, so a paused game does not keep it on screen.
	public float ilmoitusAika = 2.5f;

	private float piilotusAika;
	private bool naytetaan;

	private ChallengeData data = new ChallengeData();

	void Awake() {
		if (Instance == null)
			Instance = this;

		if (Instance != this) {
			Destroy(gameObject);
			return;
		}

		DontDestroyOnLoad(gameObject);
		Load();
		Piilota();
	}

	void Update() {
		if (naytetaan && Time.realtimeSinceStartup >= piilotusAika) {
			Piilota();
		}
	}

	// RECORDS
	/// <summary>The longest time a challenge was lasted, as minutes:seconds, or "-" before any.</summary>
	public string TimeRecord(string level) {
		int i = data.levels.IndexOf(level);
		if (i < 0) {
			return "-";
		}
		int sekunnit = Mathf.FloorToInt(data.times[i]);
		return (sekunnit / 60) + ":" + (sekunnit % 60).ToString("00");
	}

	/// <summary>The best score of a challenge, or "-" before any.</summary>
	public string ScoreRecord(string level) {
		int i = data.levels.IndexOf(level);
		if (i < 0) {
			return "-";
		}
		return data.scores[i].ToString();
	}

	/// <summary>A challenge round is over: a longer time or a higher score becomes the record.</summary>
	public void RoundEnds(string level, float time, int score) {
		int i = data.levels.IndexOf(level);
		if (i < 0) {
			data.levels.Add(level);
			data.times.Add(time);
			data.scores.Add(score);
		} else {
			data.times[i] = Mathf.Max(data.times[i], time);
			data.scores[i] = Mathf.Max(data.scores[i], score);
		}
		Save();
	}

	// NOTICES
	public void IlmoitusJeeJee(string amount, string title) {
		Nayta(title, amount);
	}

	public void Shout(string text) {
		Nayta(string.Empty, text);
	}

	private void Nayta(string otsikko, string teksti) {
		MyDebug.Log("Notice: " + otsikko + " " + teksti);
		if (ilmoitusOtsikko != null) {
			ilmoitusOtsikko.text = otsikko;
		}
		if (ilmoitusTeksti != null) {
			ilmoitusTeksti.text = teksti;
		}
		naytetaan = true;
		piilotusAika = Time.realtimeSinceStartup + ilmoitusAika;
	}

	private void Piilota() {
		naytetaan = false;
		if (ilmoitusOtsikko != null) {
			ilmoitusOtsikko.text = string.Empty;
		}
		if (ilmoitusTeksti != null) {
			ilmoitusTeksti.text = string.Empty;
		}
	}

	// SAVE
	public void Save() {
		File.WriteAllText(Application.persistentDataPath + "/challengeInfo.dat", JsonUtility.ToJson(data));
	}

	public void Load() {
		data = new ChallengeData();
		if (File.Exists(Application.persistentDataPath + "/challengeInfo.dat")) {
			ChallengeData luettu = null;
			try {
				luettu = JsonUtility.FromJson<ChallengeData>(File.ReadAllText(Application.persistentDataPath + "/challengeInfo.dat"));
			} catch (ArgumentException) {
				luettu = null;
			}
			// The three lists go together; a file where they do not match is ignored.
			if (luettu != null && luettu.levels != null && luettu.times != null && luettu.scores != null
				&& luettu.times.Count == luettu.levels.Count && luettu.scores.Count == luettu.levels.Count) {
				data = luettu;
			}
		}
	}

	/// <summary>Hard reset: the records and their file are gone.</summary>
	public void Delete() {
		data = new ChallengeData();
		if (File.Exists(Application.persistentDataPath + "/challengeInfo.dat")) {
			File.Delete(Application.persistentDataPath + "/challengeInfo.dat");
		}
	}
}

[Serializable]
class ChallengeData {
	public List<string> levels = new List<string>();
	public List<float> times = new List<float>();
	public List<int> scores = new List<int>();
}
