using UnityEngine;
using InControl;
using Kontrollit;

/// <summary>
/// Persistent input reader for menus and driving, over InControl's devices and the game's
/// PlayerActions set. Calls without a player index read player 0: the keyboard and the first
/// gamepad. With a player index they read that gamepad alone (player 1 is the second pad).
/// While a gamepad is attached the driving actions take only their gamepad bindings, so the
/// keyboard does not drive (KeyboardInfo tells the player so); without one they take the keys.
/// Presses (menu moves, buttons, triggers, bumpers, toggles, nudge) are true in the one frame
/// the press happened, however long it is held.
/// </summary>
public class GamepadManager : MonoBehaviour {
	public static GamepadManager Instance = null;

	private PlayerActions actions;

	// The driving actions as this frame reads them, one control per action, so that their
	// presses can be told apart from holding.
	private OneAxisInputControl[] ajo;

	// Each pad's direction at half deflection, like the InterfaceMovement sample, so a slight
	// push of the stick does not move a menu.
	private TwoAxisInputControl[] suunnat = new TwoAxisInputControl[0];

	private float painettu = 0.5f;

	/// <summary>
	/// The bindings are loaded here so that other scripts can read input from their Start on.
	/// </summary>
	void Awake() {
		if (Instance == null)
			Instance = this;

		if (Instance != this) {
			Destroy(gameObject);
			return;
		}

		DontDestroyOnLoad(gameObject);

		actions = PlayerActions.CreateWithDefaultBindings();
		ajo = new OneAxisInputControl[actions.Actions.Count];
		for (int i = 0; i < ajo.Length; i++) {
			ajo[i] = new OneAxisInputControl();
			ajo[i].StateThreshold = painettu;
		}
		LoadBindings();
	}

	/// <summary>
	/// Reads every pad and action each frame, so a press is seen in its own frame even by a
	/// script that asks only later.
	/// </summary>
	void Update() {
		for (int i = 0; i < actions.Actions.Count; i++) {
			Ajo(actions.Actions[i]);
		}
		for (int p = 0; p < getDeviceCount(); p++) {
			Suunta(p);
		}
		// The device used last: a key (or the mouse), or a change on a pad.
		if (GameManager.Instance != null) {
			if (Input.anyKeyDown) {
				GameManager.Instance.currentControl = GameManager.ControlType.Keyboard;
			} else if (InputManager.ActiveDevice.LastChangeTick == InputManager.CurrentTick) {
				GameManager.Instance.currentControl = GameManager.ControlType.Gamepad;
			}
		}
	}

	void OnDestroy() {
		if (Instance == this && actions != null) {
			actions.Destroy();
		}
	}

	// DEVICES
	public int getDeviceCount() {
		return InputManager.Devices.Count;
	}

	private InputDevice Pad(int player) {
		if (player >= 0 && player < InputManager.Devices.Count) {
			return InputManager.Devices[player];
		}
		return InputDevice.Null;
	}

	private TwoAxisInputControl Suunta(int player) {
		if (player < 0) {
			player = 0;
		}
		if (player >= suunnat.Length) {
			System.Array.Resize(ref suunnat, player + 1);
		}
		if (suunnat[player] == null) {
			suunnat[player] = new TwoAxisInputControl();
			suunnat[player].StateThreshold = painettu;
		}
		// Filtered once per input frame; later calls in the same frame read the same result.
		if (suunnat[player].UpdateTick != InputManager.CurrentTick) {
			suunnat[player].Filter(Pad(player).Direction, Time.unscaledDeltaTime);
		}
		return suunnat[player];
	}

	private OneAxisInputControl Ajo(PlayerAction action) {
		int i = actions.Actions.IndexOf(action);
		if (ajo[i].UpdateTick != InputManager.CurrentTick) {
			bool pad = getDeviceCount() > 0;
			float arvo = 0f;
			foreach (BindingSource binding in action.Bindings) {
				if ((binding.BindingSourceType == BindingSourceType.DeviceBindingSource) == pad) {
					arvo = Mathf.Max(arvo, binding.GetValue(Pad(0)));
				}
			}
			ajo[i].UpdateWithValue(arvo, InputManager.CurrentTick, Time.unscaledDeltaTime);
		}
		return ajo[i];
	}

	// DRIVING
	public float Steering() {
		return Ajo(actions.SteerRight).Value - Ajo(actions.SteerLeft).Value;
	}
	public float Accelerate() {
		return Ajo(actions.Accelerate).Value;
	}
	public float BrakeReverse() {
		return Ajo(actions.BrakeReverse).Value;
	}
	public bool Handbrake() {
		return Ajo(actions.Handbrake).IsPressed;
	}
	public bool Boost() {
		return Ajo(actions.Turbo).IsPressed;
	}
	public bool UseItem() {
		return Ajo(actions.UseItem).IsPressed;
	}
	public bool Nudge() {
		return Ajo(actions.Nudge).WasPressed;
	}
	public bool PhotoMode() {
		return Ajo(actions.PhotoMode).WasPressed;
	}
	public bool ChangeMusic() {
		return Ajo(actions.ChangeMusic).WasPressed;
	}
	public float HorizontalRightStick() {
		return Pad(0).RightStickX.Value;
	}
	public float VerticalRightStick() {
		return Pad(0).RightStickY.Value;
	}
	public float getShootAimX(int player) {
		return Pad(player).RightStickX.Value;
	}
	public float getShootAimY(int player) {
		return Pad(player).RightStickY.Value;
	}

	// MENU
	public bool MenuUp() {
		return Input.GetKeyDown(KeyCode.UpArrow) || Suunta(0).Up.WasPressed;
	}
	public bool MenuDown() {
		return Input.GetKeyDown(KeyCode.DownArrow) || Suunta(0).Down.WasPressed;
	}
	public bool MenuLeft() {
		return MenuLeft(0);
	}
	public bool MenuLeft(int player) {
		if (player == 0 && Input.GetKeyDown(KeyCode.LeftArrow)) {
			return true;
		}
		return player < getDeviceCount() && Suunta(player).Left.WasPressed;
	}
	public bool MenuRight() {
		return MenuRight(0);
	}
	public bool MenuRight(int player) {
		if (player == 0 && Input.GetKeyDown(KeyCode.RightArrow)) {
			return true;
		}
		return player < getDeviceCount() && Suunta(player).Right.WasPressed;
	}

	// Browsing a value (a car, a paint, a leaderboard) uses the same directions as moving in a menu.
	public bool UpToggle() {
		return MenuUp();
	}
	public bool DownToggle() {
		return MenuDown();
	}
	public bool LeftToggle() {
		return MenuLeft();
	}
	public bool RightToggle() {
		return MenuRight();
	}

	/// <summary>Player 0's confirm button on the pad; the keyboard's Submit is read by the callers.</summary>
	public bool Action1() {
		return Action1(0);
	}
	public bool Action1(int player) {
		return Pad(player).Action1.WasPressed;
	}
	public bool Confirm() {
		return Input.GetButtonDown("Submit") || Pad(0).Action1.WasPressed;
	}
	public bool Cancel() {
		return Input.GetButtonDown("Cancel") || Pad(0).Action2.WasPressed;
	}
	public bool LeftBumper() {
		return LeftBumper(0);
	}
	public bool LeftBumper(int player) {
		return Pad(player).LeftBumper.WasPressed;
	}
	public bool RightBumper() {
		return RightBumper(0);
	}
	public bool RightBumper(int player) {
		return Pad(player).RightBumper.WasPressed;
	}
	public bool LeftTrigger() {
		return Pad(0).LeftTrigger.WasPressed;
	}
	public bool RightTrigger() {
		return Pad(0).RightTrigger.WasPressed;
	}

	/// <summary>Any player's start (menu) button pauses.</summary>
	public bool StartButton() {
		for (int p = 0; p < getDeviceCount(); p++) {
			if (Pad(p).MenuWasPressed) {
				return true;
			}
		}
		return false;
	}
	public bool AnyButton() {
		for (int p = 0; p < getDeviceCount(); p++) {
			if (Pad(p).AnyButtonWasPressed) {
				return true;
			}
		}
		return false;
	}

	// COMPASS: held shows the way home, or a press toggles it (the "CompassToggle" setting).
	public bool KBCompass() {
		return Input.GetKey(KeyCode.C);
	}
	public bool KBCompassToggle() {
		return Input.GetKeyDown(KeyCode.C);
	}
	public bool Compass() {
		return Pad(0).LeftBumper.IsPressed;
	}
	public bool CompassToggle() {
		return Pad(0).LeftBumper.WasPressed;
	}

	// NAMES
	/// <summary>
	/// 0 is the confirm button, 1 cancel and 2 the toggle, named for the keyboard or, with a
	/// gamepad attached, for the pad.
	/// </summary>
	public string CtrlDependentButtonName(int button) {
		bool pad = getDeviceCount() > 0;
		switch (button) {
		case 0:
			return pad ? Pad(0).Action1.Handle : "ENTER";
		case 1:
			return pad ? Pad(0).Action2.Handle : "ESC";
		default:
			return "UP/DOWN";
		}
	}
	public string CtrlDependentContinueButtonName() {
		return CtrlDependentButtonName(0);
	}

	/// <summary>The name of an action's binding (slot 0 the key, slot 1 the pad), empty if none.</summary>
	public string getBindingName(int action, int binding) {
		if (action < 0 || action >= actions.Actions.Count) {
			return string.Empty;
		}
		PlayerAction act = actions.Actions[action];
		if (binding < 0 || binding >= act.Bindings.Count) {
			return string.Empty;
		}
		return act.Bindings[binding].Name;
	}

	// BINDINGS
	/// <summary>Takes the bindings RemapControl saved; without any, the defaults stay.</summary>
	public void LoadBindings() {
		if (PlayerPrefs.HasKey("Bindings")) {
			actions.Load(PlayerPrefs.GetString("Bindings"));
		}
	}

	/// <summary>Back to the default bindings, saved over any remap.</summary>
	public void ResetBindings() {
		actions.Reset();
		PlayerPrefs.SetString("Bindings", actions.Save());
		PlayerPrefs.Save();
	}
}
