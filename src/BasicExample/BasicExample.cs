/*
 * Each frame, spins this object by the active device's left stick and tints it from the Action1
 * and Action2 buttons.
 */
using InControl;
using UnityEngine;


namespace BasicExample
{
	public class BasicExample : MonoBehaviour 
	{
		void Update()
		{
			var inputDevice = InputManager.ActiveDevice;
			transform.Rotate( Vector3.down,  500 * Time.deltaTime * inputDevice.LeftStickX, Space.World );
			transform.Rotate( Vector3.right, 500 * Time.deltaTime * inputDevice.LeftStickY, Space.World );

			var color1 = inputDevice.Action1.IsPressed ? Color.red : Color.white;
			var color2 = inputDevice.Action2.IsPressed ? Color.green : Color.white;

			// A 50/50 blend, so neither button pressed leaves plain white.
			GetComponent<Renderer>().material.color = Color.Lerp( color1, color2, 0.5f );
		}
	}
}
