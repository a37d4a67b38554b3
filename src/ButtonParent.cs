/*
 * On each enable, unselects every child button and sends MuteSelect to the default button; Start
 * fills the button list from the children.
 */
using UnityEngine;

public class ButtonParent : MonoBehaviour {

	public GameObject defaultButton;
	public ButtonScriptCS[] myButtons;

	// Use this for initialization
	void Start () {
		myButtons = GetComponentsInChildren<ButtonScriptCS>();
	}
	
	void OnEnable()
	{
		// On the first enable this runs before Start, so it uses the inspector-assigned array.
		foreach( var myButton in myButtons )
		{
			myButton.UnSelect();
		}
		defaultButton.SendMessage( "MuteSelect" );
	}
}
