/*
 * Shows a debug label in the top-right corner with the stored debug experience over the next XP
 * step, rebuilt in Update and drawn in OnGUI.
 */
using UnityEngine;

public class DebugXPUnlock : MonoBehaviour {
	
	public GUISkin gSkin;
	private int xp = 10;
	
	private string debugText = string.Empty;
	
	private int padding = 4;
	public int leveys = 150;
	public int korkeus = 30;
	
	void Update() {
		this.debugText = "XP: " + PlayerPrefs.GetInt("debugExperience") + "/" + GameManager.Instance.getNextXPStep();
	}
	
	void OnGUI() {
		
		if(gSkin != null) {
			GUI.skin = gSkin;
		}
		
		// The label is right-aligned: 150 wide on an 800-wide screen gives x = 800 - 150 - 4 =
		// 646.
		GUI.Label(new Rect(Screen.width - leveys - padding, padding, leveys, korkeus), debugText);
	}
}
