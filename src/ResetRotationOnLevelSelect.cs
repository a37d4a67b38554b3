using UnityEngine;

public class ResetRotationOnLevelSelect: MonoBehaviour {

	private int i;
	private int previousLevel;

	Quaternion initRot = Quaternion.identity;


	void Awake(){		
		initRot = this.transform.rotation;

		i = PlayerPrefs.GetInt ("SelectedLevel");
		previousLevel = i;
	}

	void Update(){
		i = PlayerPrefs.GetInt ("SelectedLevel");


		// Restores the rotation taken in Awake whenever the SelectedLevel preference changes
		// between frames.
		if (previousLevel != i) {
			ResetRot ();
		}

		previousLevel = i;
	}

	void ResetRot(){
		this.transform.rotation = initRot;

	}
}
