/*
 * Restores the rotation captured in Awake whenever SelectedLevel in PlayerPrefs differs from the
 * value seen on the previous frame; the value is polled every Update.
 */
using UnityEngine;

public class ResetRotationOnLevelSelect: MonoBehaviour {

	private int currentLevel;
	private int previousLevel;

	Quaternion initRot = Quaternion.identity;


	void Awake(){		
		initRot = this.transform.rotation;

		currentLevel = PlayerPrefs.GetInt ("SelectedLevel");
		previousLevel = currentLevel;
	}

	void Update(){
		currentLevel = PlayerPrefs.GetInt ("SelectedLevel");


		if (previousLevel != currentLevel) {
			ResetRot ();
		}

		previousLevel = currentLevel;
	}

	void ResetRot(){
		this.transform.rotation = initRot;

	}
}
