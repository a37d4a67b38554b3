/*
 * Tests menu focus and clicks on scenes built with Menu and Button. Arrow keys or a pad's stick
 * move focus, and Return or a trigger clicks. A disabled button, a horizontal list, the click
 * delay, an open popup, a reopened ButtonParent panel, a ButtonDelegate and GoBack each change how
 * that input is handled. Pad input comes from an InputDevice attached through InputManager, and
 * Host.Step lets frames pass between inputs.
 */
using InControl;
using UnityEngine;
using Xunit;
using T = ButtonScriptCS.ButtonType;

public class J03_MenuNavigation : GameTest
{
	[Fact]
	public void Down_moves_focus_to_the_next_button_and_Submit_runs_its_GoTo()
	{
		ButtonScriptCS play = null, garage = null;
		Host.RegisterScene("garage", () => { });
		Menu("title", () => {
			play = Button("Play", 0f, T.Null, true);
			garage = Button("Garage", -1f, T.GoTo);
			garage.goDestination = "garage";
		});

		// One Tap moves focus from the default Play to Garage at once, before any frame is
		// stepped.
		Tap(KeyCode.DownArrow);
		Assert.True(garage.active);
		Assert.False(play.active);
		Host.Step(5);
		Tap(KeyCode.Return);
		Host.Step(2);

		Assert.Equal("garage", Scene());
		// Clicking the GoTo stores the menu it left as PreviousLevel.
		Assert.Equal("title", PlayerPrefs.GetString("PreviousLevel"));
	}

	[Fact]
	public void A_held_stick_moves_focus_once_and_both_bumpers_return_to_the_default()
	{
		ButtonScriptCS first = null, second = null, third = null;
		Menu("title", () => {
			first = Button("First", 0f, T.Null, true);
			second = Button("Second", -1f, T.Null);
			third = Button("Third", -2f, T.Null);
		});
		var pad = new InputDevice("Pad 1");
		InputManager.AttachDevice(pad);

		// Holding the stick down for 20 frames moves focus only one step, from First to Second,
		// and not on to Third.
		pad.SetControl(InputControlType.LeftStickDown, 1f);
		Host.Step(20);
		pad.SetControl(InputControlType.LeftStickDown, 0f);
		Host.Step();
		Assert.True(second.active);
		Assert.False(third.active);

		// Both bumpers together send focus back to First, the button made as the default.
		pad.SetControl(InputControlType.LeftBumper, 1f);
		pad.SetControl(InputControlType.RightBumper, 1f);
		Host.Step();
		Assert.True(first.active);
		Assert.False(second.active);
	}

	[Fact]
	public void A_disabled_button_is_skipped_and_a_horizontal_list_takes_left_right_as_its_value()
	{
		ButtonScriptCS compass = null, right = null, off = null, below = null;
		Menu("settings", () => {
			compass = Button("Compass", 0f, T.Compass, true, true);
			right = Button("Right", 0f, T.Null);
			// Right sits to the right of Compass at the same height. RightArrow does not move
			// focus to it but changes Compass's value to direction 2, shown as COMPASS: EXIT.
			right.transform.position = new Vector3(2f, 0f, 0f);
			off = Button("Off", -1f, T.Null);
			below = Button("Below", -2f, T.Null);
		});
		off.DisableButton();
		Host.Step(5);

		Tap(KeyCode.RightArrow);
		Assert.True(compass.active);
		Assert.False(right.active);
		Assert.Equal(2, GameManager.Instance.getCompassDir());
		Assert.Equal("COMPASS: EXIT", compass.myText.text);

		Host.Step(20);
		// Down from Compass passes over the disabled Off at -1 and lands on Below at -2.
		Tap(KeyCode.DownArrow);
		Assert.True(below.active);
		Assert.False(off.active);
	}

	[Fact]
	public void A_click_inside_the_click_delay_is_ignored()
	{
		ButtonScriptCS compass = null;
		Menu("settings", () => { compass = Button("Compass", 0f, T.Compass, true); });
		Host.Step(5);

		// The first Return sets the compass direction to 2. The Return four frames later is
		// ignored, so the direction stays 2. A Return after 20 more frames takes it to 0.
		Tap(KeyCode.Return);
		Host.Step(4);
		Tap(KeyCode.Return);
		Assert.Equal(2, GameManager.Instance.getCompassDir());
		Host.Step(20);
		Tap(KeyCode.Return);
		Assert.Equal(0, GameManager.Instance.getCompassDir());
	}

	[Fact]
	public void An_open_popup_holds_the_menu_and_cancel_gives_focus_back_to_its_hotspot()
	{
		ButtonScriptCS buy = null, other = null;
		Popup popup = null;
		Menu("shop", () => {
			buy = Button("Buy", 0f, T.Null, true);
			other = Button("Other", -1f, T.Null);
			popup = Make<Popup>();
			popup.myText = popup.gameObject.AddComponent<TextMesh>();
		});
		Assert.False(popup.gameObject.activeSelf);
		popup.gameObject.SetActive(true);
		// Sender names Other as the popup's hotspot, while focus stays on the default Buy.
		popup.Sender(other.gameObject);
		Host.Step();

		// While the popup is open, Down does not move focus, and the popup's text shows the
		// confirm and cancel keys.
		Tap(KeyCode.DownArrow);
		Assert.True(buy.active);
		Assert.False(other.active);
		Assert.Contains("ENTER CONFIRM | ESC CANCEL", popup.myText.text);

		// Escape closes the popup, ends UpgradeManager's popup phase and puts focus on Other, the
		// hotspot.
		Tap(KeyCode.Escape);
		Assert.False(popup.gameObject.activeSelf);
		Assert.False(UpgradeManager.Instance.PopupPhase());
		Assert.True(other.active);
		Assert.False(buy.active);
	}

	[Fact]
	public void Reopening_a_panel_gives_focus_to_its_default_button()
	{
		GameObject panel = null;
		ButtonScriptCS first = null, second = null;
		Menu("settings", () => {
			panel = new GameObject("Panel");
			first = Button("First", 0f, T.Null, true);
			second = Button("Second", -1f, T.Null);
			first.transform.parent = panel.transform;
			second.transform.parent = panel.transform;
			var parent = panel.AddComponent<ButtonParent>();
			parent.defaultButton = first.gameObject;
			parent.myButtons = new[] { first, second };
		});
		Tap(KeyCode.DownArrow);
		Assert.True(second.active);

		// Turning the panel off and on sends focus back to its ButtonParent's defaultButton.
		panel.SetActive(false);
		panel.SetActive(true);
		Assert.True(first.active);
		Assert.False(second.active);
	}

	[Fact]
	public void A_trigger_clicks_its_button_and_a_press_reaches_the_ButtonDelegate()
	{
		ButtonScriptCS compass = null, stats = null;
		StatsBrowse browse = null;
		Menu("settings", () => {
			compass = Button("Compass", 0f, T.Compass);
			compass.gameObject.AddComponent<GamepadTriggerInput>();
			stats = Button("Stats", -1f, T.Null, true);
			browse = Make<StatsBrowse>();
			browse.myTitle = browse.gameObject.AddComponent<TextMesh>();
			stats.gameObject.AddComponent<ButtonDelegate>().stats = browse;
		});
		var pad = new InputDevice("Pad 1");
		InputManager.AttachDevice(pad);
		Host.Step(5);

		// The trigger clicks Compass through its GamepadTriggerInput, even though Stats holds
		// focus.
		pad.SetControl(InputControlType.RightTrigger, 1f);
		Host.Step();
		Assert.Equal(2, GameManager.Instance.getCompassDir());

		// Action1 on the focused Stats reaches the StatsBrowse through the ButtonDelegate and
		// moves it from the tutorial to Devil's Plains.
		Assert.Equal("TUTORIAL", browse.myTitle.text);
		pad.SetControl(InputControlType.Action1, 1f);
		Host.Step();
		Assert.Equal("DEVIL'S PLAINS", browse.myTitle.text);
	}

	[Fact]
	public void GoBack_returns_to_the_previous_menu_but_never_to_the_shop()
	{
		Host.RegisterScene("settings", () => { Managers(); Button("Back", 0f, T.GoBack, true); });
		Menu("controls", () => { Button("Back", 0f, T.GoBack, true); });
		PlayerPrefs.SetString("PreviousLevel", "settings");
		Host.Step(5);
		Tap(KeyCode.Return);
		Host.Step(3);
		Assert.Equal("settings", Scene());

		Host.RegisterScene("title", () => { });
		// A PreviousLevel of shop sends GoBack to title instead; title is registered just before
		// so that this load has a scene.
		PlayerPrefs.SetString("PreviousLevel", "shop");
		Host.Step(5);
		Tap(KeyCode.Return);
		Host.Step(3);
		Assert.Equal("title", Scene());
	}
}
