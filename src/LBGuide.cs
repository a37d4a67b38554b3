/*
 * Each frame writes a prompt with the name of controller-dependent button 2 between the prefix and
 * suffix texts.
 */
using UnityEngine;

public class LBGuide : MonoBehaviour {
	
	public TextMesh myText;
	public string prefix = "PRESS ";
	public string suffix = " TO TOGGLE BETWEEN TOP SCORES";
	
	// Update is called once per frame
	void Update () {
		if(myText && GamepadManager.Instance != null) {
			myText.text = prefix + GamepadManager.Instance.CtrlDependentButtonName(2) + suffix;
		}
	}
}
