/*
 * Maps one gamepad input to browsing an UpgradeButton. bumpers chooses bumpers over triggers, and
 * negative chooses the left side with a step of -1 instead of the right side with +1.
 */
using UnityEngine;

public class AlternativeClick : MonoBehaviour {
	public UpgradeButton slaveButton;
	public bool negative;
	public bool bumpers;

	void Start () {

	}

	void Update () {
		// Input is ignored while UpgradeManager reports a popup phase, or when no gamepad manager
		// or button is set.
		if(GamepadManager.Instance == null || slaveButton == null || UpgradeManager.Instance.PopupPhase()){
			return;
		}
		// clicks
		if(bumpers){
			if(negative){
				if(GamepadManager.Instance.LeftBumper()){
					slaveButton.Browse(-1);
				}
			}
			else{
				if(GamepadManager.Instance.RightBumper()){
					slaveButton.Browse(1);
				}
			}
		}
		else{
			if(negative){
				if(GamepadManager.Instance.LeftTrigger()){
					slaveButton.Browse(-1);
				}
			}
			else{
				if(GamepadManager.Instance.RightTrigger()){
					slaveButton.Browse(1);
				}
			}
		}
	}

}
