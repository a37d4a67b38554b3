/*
 * Sends gamepad triggers to a button each frame: right calls OverrideClick(1), left calls
 * OverrideClick(-1), and right wins if both are held.
 */
using UnityEngine;

public class GamepadTriggerInput : MonoBehaviour 
{
	public ButtonScriptCS myButton;

	void Start ()
	{
		if (!myButton)
		{
			myButton = GetComponent<ButtonScriptCS>();
		}
	}

	void Update ()
	{
		if (GamepadManager.Instance == null)return;
		if (GamepadManager.Instance.RightTrigger())
		{
			myButton.OverrideClick(1);
		}
		else if (GamepadManager.Instance.LeftTrigger())
		{
			myButton.OverrideClick(-1);
		}
	}
}
