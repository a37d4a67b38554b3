/*
 * Pauses the game while the tutorial button is shown and resumes the tutorial when it is
 * confirmed. Time is measured in real time, because timeScale is 0 during the pause.
 */
using UnityEngine;

public class TutorialButton : MonoBehaviour {

	public Renderer[] myRends;
	float delay = 1.6f;
	private float minEndTime = 0.3f;

	void OnEnable(){

		if (myRends.Length > 0){
			ShowMe(false);
		}

		// Input and display are held back for 1.6 s of real time.
		minEndTime = Time.realtimeSinceStartup + delay;
		Time.timeScale = 0;
	}

	void Click(){
		Debug.Log("Tutorial button pressed");

		if (Tutoriaali.Instance != null){
			// Resuming is left to Tutoriaali; this script never sets timeScale back.
			Tutoriaali.Instance.Pause(false);
		}

		if (myRends.Length > 0){
			ShowMe(false);
		}

		gameObject.SetActive(false);
	}

	void Update () {

		if (Time.realtimeSinceStartup < minEndTime){
			return;
		}

		if (myRends.Length > 0){
			if(!myRends[0].enabled){
				ShowMe(true);
			}
		}

		// Fires on the first frame after the delay on which Submit or the gamepad action button is
		// pressed.
		if (Input.GetButtonDown("Submit") || GamepadManager.Instance.Action1()){
			Click();
		}

	}

	void ShowMe(bool yes){

		for (int i = 0; i < myRends.Length; i++){
			myRends[i].enabled = yes;
		}
	}
}
