/*
 * With more than one input device, the mouse-hiding component is switched off at start.
 */
using UnityEngine;

public class CrosshairMultiplay : MonoBehaviour {

	public MouseHide myMouseHide;

	// Use this for initialization
	void Start () {
		if(GamepadManager.Instance != null && GamepadManager.Instance.getDeviceCount() > 1)
			myMouseHide.enabled = false;
	}

}
