/*
 * After a short start wait, runs a countdown that shows each remaining second and plays a clip
 * when the number changes. It then shows GO!, tells GameManager to alert the cops and destroys
 * itself.
 */
using UnityEngine;

public class AlertCops : MonoBehaviour {
	public AudioClip myClip;
	public TextMesh myText;
	private float timer;
	private float delay = 3.0f;
	private bool alerted = false;
	private float wait = 0.6f;
	private int currentNum = 99;

	void Start() {
		if(myText != null){
			myText.text = string.Empty;
		}
		alerted = false;
		// wait becomes an absolute time, and timer ends delay seconds after it; with the defaults
		// these are start+0.6 and start+3.6.
		wait = Time.time + wait;
		timer = delay + wait;
	}

	void Update() {
		if(Time.time < wait)return;
		if(myText != null){
			if(alerted == false){
				// Ceil rounds the remaining time up, so 2.4 seconds left shows 3.
				int num = (int)Mathf.Ceil(timer - Time.time);
				if(num > 0){
					PlaySound(num);
				}
				else{
					myText.text = "GO!";
				}
			}
			else{
				myText.text = string.Empty;
			}
		}
		if(Time.time > timer && alerted == false){
			Alert();
		}
	}

	private void PlaySound(int num){
		// currentNum starts at 99, so the first number always plays; after that, sound and text
		// change only when the number drops.
		if(num == currentNum) return;
		currentNum = num;
		if(myText != null){
			myText.text = string.Empty +num;
		}
		if(myClip != null && SoundManager.Instance != null)	SoundManager.Instance.PlaySingle( myClip );
	}

	private void Alert(){
		if(alerted)return;
		alerted = true;
		if(GameManager.Instance != null){
			GameManager.Instance.AlertCops();
		}
		Destroy(gameObject);
	}
}
