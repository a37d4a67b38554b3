/*
 * At Start, sets the TextMesh to prefix plus the continue-button name for the current controller.
 */
using UnityEngine;

public class BustedTextCtrlDependant : MonoBehaviour {

	public TextMesh myText;
	public string prefix = "PRESS ";

	// Use this for initialization
	void Start () {
		if( myText && GamepadManager.Instance != null )
		{
			myText.text = prefix + GamepadManager.Instance.CtrlDependentContinueButtonName();
		}
	}

}
