/*
 * Only logs an error at startup; the component does nothing else.
 */
using UnityEngine;
using InControl;


namespace KeyboardAndMouseExample
{
	public class CubeController : MonoBehaviour 
	{
		void Start()
		{
			Debug.LogError("Custom profiles are now deprecated. This example is left blank to prevent errors when importing new versions of InControl.");
		}
	}
}
