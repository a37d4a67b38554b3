using UnityEngine;

public class MouseHideMulti : MonoBehaviour
{
	public Renderer rendi;
	public ParticleSystem particleRendi;
	bool hidden = false;
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (rendi == null) {
			return;
		}
		// Counterpart of MouseHide: hides only when the device count is exactly one.
		if (Input.GetMouseButton (0) && GamepadManager.Instance.getDeviceCount () == 1) {
			if (!hidden) {
				hidden = true;
				rendi.enabled = false;
			}
		} else if (hidden) {
			hidden = false;
			rendi.enabled = true;
		}
	}
}
