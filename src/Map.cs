/*
 * Keeps one scene's progress and records, and turns them into display text. RoundEnds stores a
 * round's results in the thisRound fields and raises each best-value record. It then counts an
 * escape or a bust and checks the robbery count against the target count. Meeting that count marks
 * the map cleared and may lower the fastest clear time, so MoneyBagCount has to set the target
 * count first for the check to mean anything. Stats reads the stored fields and formats time and
 * distance with the helper methods below it.
 */
using UnityEngine;
using System;

[Serializable]
public class Map {

	public int index;
	public string nickname;
	public string sceneName;
	/// <summary>
	/// Ten special-task flags indexed by task ID; SpecialTaskDone ignores IDs of 10 or more, and
	/// isTaskDone reports them as not done.
	/// </summary>
	private bool[] tasks = new bool[10];
	public bool cleared;
	public bool isCompleted;
	public bool thisRoundEscape;
	public float thisRoundTime;
	public int thisRoundRobberies;
	public int thisRoundMoney;
	public int thisRoundRatio;
	public int thisRoundSecrets;
	public int moneyRecord;
	public int secretRecord;
	public int ratioRecord;
	public int robberyRecord;
	public int deathCount;
	public int escapeCount;
	public int clearCount;
	public float longestRun;
	public float timeRecord = 999999; // Lowest (fastest) clear time
	public int totalRobberyTargets;
	public int totalRobberies;
	public int totalSecrets;
	public int mileage;

	public Map (int idx, string nam) {
		index = idx;
		sceneName = nam;
		MyDebug.Log ("map created. index: " + index + " nickname: " + nickname + " sceneName: " + sceneName);
		if (tasks == null) {
			tasks = new bool[10];
		}
	}

	/// <summary>
	/// The round is stored first so that TimeRecord, reached through TargetsRobbed and AllCleared,
	/// compares this round's duration; record fields only rise and counters only grow.
	/// </summary>
	public void RoundEnds (float duration, int robberies, bool escaped, int money, int ratio, int secrets) {
		MyDebug.Log ("Round stats, duration: " + duration + " | robberies: " + robberies + " | escaped: " + escaped + " | money: " + money + " | ratio: " + ratio + " | secrets: " + secrets);
		thisRoundTime = duration;
		thisRoundRobberies = robberies;
		thisRoundEscape = escaped;
		thisRoundMoney = money;
		thisRoundRatio = ratio;
		thisRoundSecrets = secrets;

		MoneyRecord (thisRoundMoney);
		RobberyRecord (thisRoundRobberies);
		RatioRecord (thisRoundRatio);
		// The longest run counts every round, whether it ended in an escape or a bust.
		LongestRun (thisRoundTime);
		Secrets (thisRoundSecrets);

		if (thisRoundEscape)
			Escape ();
		else
			Death ();

		// When totalRobberyTargets is still zero, every round, even one with no robberies, takes
		// the clear branch.
		TargetsRobbed (robberies);
		totalRobberies += robberies;
	}

	public void ThisRoundTime (float duration) {
		thisRoundTime = duration;
	}

	public void MoneyBagCount (int amount) {
		totalRobberyTargets = amount;
	}

	public void MoneyRecord (int amount) {
		if (amount > moneyRecord)
			moneyRecord = amount;
	}

	public void RatioRecord (int amount) {
		if (amount > ratioRecord)
			ratioRecord = amount;
	}

	public void LongestRun (float duration) {
		if (duration > longestRun)
			longestRun = duration;
	}

	public void Secrets (int amount) {
		if (amount > secretRecord)
			secretRecord = amount;
	}

	public void UpdateNickname (string myNewNickname) {
		MyDebug.Log ("Map " + index + " nickname set to: " + myNewNickname);
		nickname = myNewNickname;
	}

	public void Death () {
		deathCount++;
	}

	public void Escape () {
		escapeCount++;
	}

	public void TargetsRobbed (int amount) {
		// Reaching the target count counts as a clear, for example 8 of 8 targets, while 5 of 8
		// only updates robberyRecord; on a clear, RoundEnds has already passed the count to
		// RobberyRecord.
		if (amount >= totalRobberyTargets) {
			AllCleared ();
		} else {
			RobberyRecord (amount);
		}
	}

	public void RobberyRecord (int amount) {
		if (amount > robberyRecord)
			robberyRecord = amount;
	}

	public void AllCleared () {
		cleared = true;
		clearCount++;
		TimeRecord ();
		Completed ();
	}

	public void Completed () {
		isCompleted = true;
	}

	public void TimeRecord () {
		if (thisRoundTime < timeRecord)
			timeRecord = thisRoundTime;
	}

	public void Mileage (int meters) {
		mileage += meters;
	}

	public void SpecialTaskDone (int taskID) {
		MyDebug.Log ("Marking special task [" + taskID + "] done...");
		if (taskID < tasks.Length)
			tasks [taskID] = true;
	}

	public bool isTaskDone (int taskID) {
		bool uusix = false;
		if (taskID < tasks.Length) {
			uusix = tasks [taskID];
		}
		return uusix;
	}

	public int TasksDone () {
		return 0;
	}

	public int TasksTotal () {
		return 0;
	}

	public string Stats () {
		string uusis = string.Empty;

		uusis += "Most robberies in one run: " + robberyRecord + "/" + formatZeroToSymbol (totalRobberyTargets);
		uusis += "\n";

		// timeRecord keeps its large starting value until the first clear, so this line appears
		// only after one.
		if (cleared) {
			uusis += "Fastest clear time: " + formattedTime (timeRecord);
			uusis += "\n";
		}

		uusis += "Longest run: " + formattedTime (longestRun);
		uusis += "\n";
		uusis += "\n";

		uusis += "Biggest paycheck: $" + moneyRecord;
		uusis += "\n";

		uusis += "Best ratio: $" + ratioRecord + "/sec";
		uusis += "\n";
		uusis += "\n";

		uusis += "Busted: " + deathCount + " times";
		uusis += "\n";

		uusis += "Escaped: " + escapeCount + " times";
		uusis += "\n";
		uusis += "\n";

		uusis += "Distance travelled: " + formattedDistance ();
		uusis += "\n";

		uusis += "Total robberies: " + totalRobberies;

		return uusis;
	}

	public string formattedDistance () {
		float kilometers = 0;
		// Below 1000, whole meters are printed; otherwise the value is shown in kilometers rounded
		// to three decimals, so 1534 becomes 1.534 km and 2000 becomes 2 km.
		if (mileage < 1000) {
			return string.Empty + mileage + " meters";
		} else {
			kilometers = mileage / 1000f;
			kilometers = Mathf.Round (kilometers * 1000) / 1000;
			return kilometers + " km";
		}
	}

	public string formatZeroToSymbol (int arvo) {
		string uusis = "?";
		// Zero or negative values, such as a target total that was never set, print as ?.
		if (arvo > 0) {
			uusis = string.Empty + arvo;
		}
		return uusis;
	}

	public string formattedTime (float arvo) {
		string earvo = string.Empty;
		// Works in hundredths of a second: 75.5 gives 7550, which splits into 75 seconds and 50
		// hundredths and then into 1 minute 15 seconds, giving 01:15.50.
		int perse = (int)Mathf.Round (arvo * 100f);
		string perseS = string.Empty;
		perseS = perse.ToString ("F0");
		// Padding to two digits keeps the last two characters as the hundredths; 0.05 gives 5,
		// which becomes 05 and leaves an empty seconds part.
		if (perseS.Length <= 1) {
			perseS = "0" + perseS;
		}
		string temp;
		string sekunnit = perseS.Substring (0, perseS.Length - 2);
		string minuutit;
		int seks = 0;
		// An empty seconds string fails to parse and leaves seks at 0, so 0.05 formats as
		// 00:00.05.
		if (int.TryParse (sekunnit, out seks)) {
			seks = int.Parse (sekunnit);
		}
		// Minutes are not carried into hours, so 3725 seconds shows as 62:05.00.
		int miis = (int)Mathf.Floor (seks / 60);
		seks %= 60;
		sekunnit = string.Empty + seks;
		if (seks < 10) {
			sekunnit = "0" + seks;
		}
		temp = string.Empty + miis;
		if (miis < 10) {
			temp = "0" + miis;
		}
		minuutit = temp;
		temp = perseS.Substring (perseS.Length - 2);
		earvo = minuutit + ":" + sekunnit + "." + temp;
		return earvo;
	}
}
