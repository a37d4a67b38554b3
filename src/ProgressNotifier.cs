/*
 * Shows a *NEW* label with the trophy level's name when UpgradeManager's current trophy level is
 * higher than the one stored under previousTrophyLevel in PlayerPrefs. With setVisited set, Awake
 * instead stores the current level, so later notifiers compare against it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ProgressNotifier : MonoBehaviour {

	public TextMesh myText;

	private int currentCribLevel;
	private int lastCribLevel;


	public bool setVisited;

	void Awake () {

		// Seeding the key with 1 means that on a first run only levels above 1 count as new; level
		// 2 shows the label and level 1 does not.
		if (!PlayerPrefs.HasKey ("previousTrophyLevel"))
			PlayerPrefs.SetInt ("previousTrophyLevel", 1);

		if (UpgradeManager.Instance == null)
			return;

		if (setVisited == true) {
			currentCribLevel = UpgradeManager.Instance.getCurrentTrophyLevel ();
			MyDebug.Log ("currentCribLevel: " + currentCribLevel + " previous: " + PlayerPrefs.GetInt ("previousTrophyLevel"));
			PlayerPrefs.SetInt ("previousTrophyLevel", currentCribLevel);
			MyDebug.Log ("currentCribLevel: " + currentCribLevel + " previous: " + PlayerPrefs.GetInt ("previousTrophyLevel"));
			return;
		}

		if (myText != null) {

			myText.text = string.Empty;

				lastCribLevel = PlayerPrefs.GetInt ("previousTrophyLevel");
				currentCribLevel = UpgradeManager.Instance.getCurrentTrophyLevel ();

			MyDebug.Log ("currentCribLevel: " + currentCribLevel + " previous: " + PlayerPrefs.GetInt ("previousTrophyLevel"));

			if (currentCribLevel > lastCribLevel) {
					myText.text = "*NEW* " + UpgradeManager.Instance.getCurrentTrophyLevelName ();
				}
		}


	}
}
