using UnityEngine;

/**
	Unlockable (and buyable) perk/power.
*/
[System.Serializable]
public class PerkItem {
	public int index; // 1,2,3...n
	public int xpUnlockStep; // e.g. 5, 7, 8  <- unlock when player receives score equal or greater than this value
	public string nickname = "empty";
	public string savename = "empty";
	public int type; // CONSTANT (0) or USE (1)
	public bool powerful;  // *Like this in game*
	public bool active; // has been used
	public bool unlocked; // needed score
	public int price = 1000;
	public string description = "?";

	/// <summary>
	/// The display name is spaced and upper-cased, while the save key keeps the raw name:
	/// "EngineBoost" shows as "ENGINE BOOST".
	/// </summary>
	public PerkItem(int idx, string nam, bool isPowerful, string desc) {
		index = idx;
		nickname = MyUtils.strCleanUp(nam).ToUpper();
		savename = nam;
		powerful = isPowerful;
		description = desc;
	}

	/// <summary>
	/// Same as the constructor above, plus the score needed to unlock; without this constructor
	/// xpUnlockStep stays 0.
	/// </summary>
	public PerkItem(int idx, string nam, bool isPowerful, string desc, int neededXp) {
		index = idx;
		nickname = MyUtils.strCleanUp(nam).ToUpper();
		savename = nam;
		powerful = isPowerful;
		description = desc;
		xpUnlockStep = neededXp;
	}

	public int getXpStep() {
		return xpUnlockStep;
	}

	public int getIndex() {
		return index;
	}

	public string getDescription() {
		return description;
	}

	/// <summary>
	/// Powerful perks are shown wrapped in asterisks, e.g. "*TURBO*".
	/// </summary>
	public string getName() {
		if (powerful) {
			return "*" + nickname + "*";
		}
		return nickname;
	}

	public void Unlock() {
		MyDebug.Log( nickname + " unlocked.");
		unlocked = true;
	}

	public bool isPowerPerk() {
		return powerful;
	}

	public string Specs() {
		return nickname + ", ID[" + index + "], PowerPerk:" + powerful + ", Needed XP: " + xpUnlockStep + ", Unlocked:" + unlocked;
	}
}
