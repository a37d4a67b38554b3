/*
 * Serializable record for one trophy level, holding an index, a name used for display and saving,
 * an XP step and a level.
 */
using System;

[Serializable]
public class TrophyStep {
	public int index;
	public string nickname = "empty";
	public string savename = "empty";
	public string description = "?";
	public int xpStep;
	public int myLevel;
	public int type;

	public TrophyStep(int indeksi, string nam, int step) {
		index = indeksi;
		nickname = nam;
		savename = nam;
		xpStep = step;
		// Levels are one-based: index 0 gives level 1. The description and type fields keep their
		// defaults unless assigned directly.
		myLevel = (indeksi+1);
	}
	
	public int getIndex() {
		return index;
	}
	
	public string getName() {
		return nickname;
	}
	
	public int getStep() {
		return xpStep;
	}
	
	public int getLevel() {
		return myLevel;
	}
	
	public string getDescription() {
		return description;
	}
}
