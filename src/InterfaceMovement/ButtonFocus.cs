/*
 * Slides this highlight toward the parent ButtonManager's focused button at up to 10 world units
 * per second.
 */
using UnityEngine;
using InControl;


namespace InterfaceMovement
{
	public class ButtonFocus : MonoBehaviour
	{
		void Update()
		{
			var focusedButton = transform.parent.GetComponent<ButtonManager>().focusedButton;
			transform.position = Vector3.MoveTowards( transform.position, focusedButton.transform.position, Time.deltaTime * 10.0f );
		}
	}
}
