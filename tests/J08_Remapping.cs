/*
 * Checks control remapping: the settings buttons that open the remap scene or reset bindings, the
 * remap scene's prompts, the label naming Turbo's key, and whether GamepadManager's Boost and
 * Accelerate follow the new bindings. Scenes registers the remap scene and opens settings. It
 * keeps the RemapControl in a field so a test can read its prompt texts after the scene change.
 * Bindings persist through the "Bindings" PlayerPrefs string.
 */
using InControl;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using T = ButtonScriptCS.ButtonType;

public class J08_Remapping : GameTest
{
	/// <summary>
	/// Set only once the remap scene has loaded; before that it is null.
	/// </summary>
	Kontrollit.RemapControl remap;

	/// <summary>The settings menu with one button and a label naming Turbo's key, and the remap scene.</summary>
	void Scenes(T button)
	{
		Host.RegisterScene("remap", () => {
			remap = Make<Kontrollit.RemapControl>();
			remap.ohje = new GameObject("Ohje").AddComponent<TextMesh>();
			remap.ohjeBindings = new GameObject("Bindings").AddComponent<TextMesh>();
			remap.ohjeButtonType = new GameObject("Type").AddComponent<TextMesh>();
		});
		Menu("settings", () => {
			Button("Button", 0f, button, true).goDestination = "remap";
			new GameObject("TurboKey").AddComponent<TextMesh>().gameObject.AddComponent<RemapName>();
		});
		Host.Step(5);
	}

	static string TurboKey() { return GameObject.Find("TurboKey").GetComponent<TextMesh>().text; }

	/// <summary>
	/// Boost is read on the frame the key is held. The key is then released and one more frame is
	/// stepped, so the next call starts from a released key.
	/// </summary>
	static bool BoostWith(KeyCode key)
	{
		Host.SetKey(key, true);
		Host.Step();
		bool boost = GamepadManager.Instance.Boost();
		Host.SetKey(key, false);
		Host.Step();
		return boost;
	}

	/// <summary>Escape skips each action still asking, then the remap screen saves, shows it is done and exits a second later.</summary>
	static void SkipTheRest(int count)
	{
		for (int i = 0; i < count; i++) Tap(KeyCode.Escape);
		// The 1.1 s covers the one-second wait before the remap screen returns to settings.
		Host.StepSeconds(1.1f);
	}

	[Fact]
	public void A_key_remapped_for_Turbo_boosts_back_in_the_game()
	{
		Scenes(T.RemapKeys);
		Assert.Equal("SHIFT", TurboKey());
		Tap(KeyCode.Return);
		Host.Step(3);
		Assert.Equal("remap", Scene());
		Assert.Contains("TURBO", remap.ohje.text);
		Assert.Equal("CURRENT\nKeyboard: Shift\nGamepad: A", remap.ohjeBindings.text);

		// K is taken for Turbo, the first action asked for, and Escape passes over the rest.
		Tap(KeyCode.K);
		SkipTheRest(10);

		Assert.Equal("settings", Scene());
		Assert.Equal("K", TurboKey());
		Assert.True(BoostWith(KeyCode.K));
		// The new key replaces Shift rather than being added alongside it.
		Assert.False(BoostWith(KeyCode.LeftShift));
	}

	[Fact]
	public void A_gamepad_remap_replaces_only_the_pad_binding()
	{
		Scenes(T.RemapGamepad);
		var pad = new InputDevice("Pad 1");
		InputManager.AttachDevice(pad);
		Tap(KeyCode.Return);
		Host.Step(3);
		// With a pad attached, the gamepad button opens the remap scene in its calibration mode.
		Assert.Equal("Gamepad calibration", remap.ohjeButtonType.text);

		pad.SetControl(InputControlType.Action3, 1f);
		Host.Step();
		pad.SetControl(InputControlType.Action3, 0f);
		SkipTheRest(10);

		Assert.Equal("settings", Scene());
		// The pad remap leaves Turbo's keyboard key as it was.
		Assert.Equal("SHIFT", TurboKey());
		pad.SetControl(InputControlType.Action3, 1f);
		Host.Step();
		Assert.True(GamepadManager.Instance.Boost());
		pad.SetControl(InputControlType.Action3, 0f);
		pad.SetControl(InputControlType.Action1, 1f);
		Host.Step();
		// Action1 no longer boosts once Action3 has taken its place.
		Assert.False(GamepadManager.Instance.Boost());
	}

	[Fact]
	public void Saved_bindings_load_on_the_next_run_and_ResetBindings_restores_the_defaults()
	{
		// Tab-separated fields, one action per line: Turbo saved on K and on the pad's Action1.
		PlayerPrefs.SetString("Bindings", "Turbo\tKey:K\tDevice:Action1\n");
		Scenes(T.ResetBindings);
		Assert.Equal("K", TurboKey());
		Assert.True(BoostWith(KeyCode.K));

		Tap(KeyCode.Return);
		Host.Step(3);
		Assert.Equal("settings", Scene());
		Assert.Equal("SHIFT", TurboKey());
		// After the reset both shift keys boost again, and the defaults are written back to the
		// saved string.
		Assert.True(BoostWith(KeyCode.RightShift));
		Assert.False(BoostWith(KeyCode.K));
		Assert.Contains("Turbo\tKey:Shift", PlayerPrefs.GetString("Bindings"));
	}

	[Fact]
	public void With_a_gamepad_in_a_round_the_keyboard_shows_it_is_disabled()
	{
		KeyboardInfo info = null;
		Host.RegisterScene("desert", () => {
			Managers();
			info = Make<KeyboardInfo>();
			info.myText = info.gameObject.AddComponent<TextMesh>();
			info.myRend = info.gameObject.AddComponent<MeshRenderer>();
		});
		SceneManager.LoadScene("desert");
		Host.Step();
		// With no gamepad attached, the keyboard works and the warning stays hidden.
		Tap(KeyCode.W);
		Assert.False(info.myRend.enabled);

		InputManager.AttachDevice(new InputDevice("Pad 1"));
		Host.SetKey(KeyCode.W, true);
		Host.Step();
		Assert.True(info.myRend.enabled);
		Assert.Equal("Keyboard control disabled\nbecause of gamepad", info.myText.text);
		// The keyboard's throttle is ignored while a pad is attached.
		Assert.Equal(0f, GamepadManager.Instance.Accelerate());
		Host.SetKey(KeyCode.W, false);
		// One second after W is released, the warning hides and its text is cleared.
		Host.StepSeconds(1f);
		Assert.False(info.myRend.enabled);
		Assert.Equal("", info.myText.text);
	}
}
