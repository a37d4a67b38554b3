using UnityEngine;

public class MouseHide : MonoBehaviour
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
		// Hides while the left button is held, except when the device count is exactly one.
		if (Input.GetMouseButton (0) && GamepadManager.Instance.getDeviceCount () != 1) {
			// Renderer is written only on state change.
			if (!hidden) {
				hidden = true;
				rendi.enabled = false;
			}

		} else {
			if (hidden) {
				hidden = false;
				rendi.enabled = true;
			}
		}
	}
}
