/*
 * Shows a short notice that keyboard control is disabled when exactly one gamepad is connected and
 * a movement, space or shift key is pressed. Kirjoita shows the text for 0.8 seconds, and
 * PyyhiTeksti clears it and hides the renderer. The pyyhitty flag stops an expired timeout from
 * clearing the text every frame.
 */
using UnityEngine;

public class KeyboardInfo : MonoBehaviour {

	public Renderer myRend;
	public TextMesh myText;
    private float showUntil;
    private bool pyyhitty;
	
	// Use this for initialization
	void Awake () {
		if(myRend != null) {
			PyyhiTeksti();
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(GameManager.Instance == null || GamepadManager.Instance == null || myRend == null) {
			return;
		}
		
		// reset screen
        if(!GameManager.Instance.isGameStarted() || GameManager.Instance.isGameOver() || (Time.time > showUntil && !pyyhitty)) {
			// Before the game starts or after it ends the notice is cleared every frame; otherwise
			// it is cleared only once its time has run out.
			PyyhiTeksti();
		}
		if(GameManager.Instance.isGameOver()) {
			return;
		}
		
		// show warning
		if(GamepadManager.Instance.getDeviceCount() == 1) {
			if(Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.UpArrow)
				|| Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.LeftArrow)
				|| Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.LeftShift)) {
				Kirjoita();
			}
		}
	}
	
	private void Kirjoita() {
		pyyhitty = false;
		showUntil = Time.time + 0.8f; // seconds
        if(myText != null) {
            myText.text = "Keyboard control disabled\nbecause of gamepad";
        }
		myRend.enabled = true;
	}
	
	private void PyyhiTeksti() {
		pyyhitty = true;
        showUntil = 0f;
        if(myText != null) {
            myText.text = string.Empty;
        }
		myRend.enabled = false;
	}
}
