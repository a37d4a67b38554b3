/*
 * While a chase runs and the game is not over, calls GameManager.WaveUp every 15 seconds, starting
 * 15 seconds after the chase is first seen. At game over it clears the text.
 */
using UnityEngine;

public class AutoWaves : MonoBehaviour {
	public TextMesh myText;
	private bool alerted = false;
	private float delay = 15.0f;
	private float wait = 0.6f;

	void Start() {
		if(myText != null){
			myText.text = string.Empty;
		}
		wait = Time.time + delay;
	}

	void Update() {
		if(!GameManager.Instance.getChaseStatus())
			return;
		
		if(GameManager.Instance.isGameOver()){
			if(myText != null){
				myText.text = string.Empty;
			}
			return;
		}
		else if(alerted == false){
			// alerted marks the first chase frame, and the wait restarts there so the first wave
			// waits the full delay.
			alerted = true;
			wait = Time.time + delay;
		}

		if(Time.time < wait){
			return;
		}
		else{
			NextWave();
		}
	}

	private void NextWave(){
		if(GameManager.Instance != null){
			GameManager.Instance.WaveUp();
		}
		wait = Time.time + delay;
	}
}
