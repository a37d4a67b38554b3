/*
 * On enable, records levelName as the current selection in GameManager and in the saved
 * "CurrentLevel" key, then shows the level's title and its time and score records.
 */
using UnityEngine;

public class LevelData : MonoBehaviour {

	public TextMesh myTitle;
	public TextMesh timeRecord;
	public TextMesh scoreRecord;
	public TextMesh myChallenges;

	public string levelName="tutorial";

	void OnEnable(){
		if (GameManager.Instance != null) {
			GameManager.Instance.setCurrentLevelSelection(levelName);
		}
		PlayerPrefs.SetString("CurrentLevel",levelName);
		PlayerPrefs.Save();
		Debug.Log("CurrentLevel set to: "+levelName);
		myTitle.text = levelName.ToUpper();
		timeRecord.text = string.Empty + ChallengeManager.Instance.TimeRecord (levelName);
		scoreRecord.text = string.Empty + ChallengeManager.Instance.ScoreRecord (levelName);
	}
}
