/*
 * At start, writes the second player's input and weapon into a text mesh. It shows a gamepad when
 * more than one device is found, the mouse when exactly one is found, and otherwise says disabled.
 * The text stays empty if the text mesh, UpgradeManager or GamepadManager is missing.
 */
using UnityEngine;

public class MultiplayerInfo : MonoBehaviour
{
	public TextMesh myText;
    
	// Use this for initialization
	void Start ()
	{
		if (myText != null) {
			myText.text = string.Empty;
		}
		if (myText != null && UpgradeManager.Instance != null && GamepadManager.Instance != null) {
			if (GamepadManager.Instance.getDeviceCount () > 1) {
				int playerNum = 1;
				// Index 1 is passed for the player labelled Player2.
				int weapon = UpgradeManager.Instance.getCurrentWeapon (playerNum);
				myText.text = "Player2: GAMEPAD 2\nWeapon: " + UpgradeManager.Instance.getWeaponName (weapon).ToUpper ();	
			} else if (GamepadManager.Instance.getDeviceCount () == 1) {
				int playerNum = 1;
				int weapon = UpgradeManager.Instance.getCurrentWeapon (playerNum);
				myText.text = "Player2: MOUSE\nWeapon: " + UpgradeManager.Instance.getWeaponName (weapon).ToUpper ();	
			} else {
				myText.text = "Player2: DISABLED";
			}
			myText.text = myText.text.ToUpper ();
		}
	}
}
