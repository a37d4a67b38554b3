// Replacement for InControl's InputControlType: the gamepad controls a device has and a binding can name.
namespace InControl
{
	public enum InputControlType
	{
		None,

		// Buttons and triggers, each held as its own value.
		Action1, Action2, Action3, Action4,
		LeftTrigger, RightTrigger,
		LeftBumper, RightBumper,
		DPadUp, DPadDown, DPadLeft, DPadRight,
		LeftStickButton, RightStickButton,
		Start, Back, Command,

		// Sticks, settable either as an axis or as one direction.
		LeftStickX, LeftStickY, RightStickX, RightStickY,
		LeftStickUp, LeftStickDown, LeftStickLeft, LeftStickRight,
		RightStickUp, RightStickDown, RightStickLeft, RightStickRight
	}
}
