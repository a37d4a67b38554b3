/*
 * Drives the video settings menu with simulated key presses and checks what each button does to
 * the screen, quality level, frame cap, camera and saved preferences, and what its label shows.
 * Each test builds its buttons inside Boot's setup, moves the selection with Up/Down, and presses
 * Return or Left/Right on the selected button. Label reads a button's TextMesh by object name. Cam
 * adds cameras carrying a ResoFixer, so a resolution change shows up in their orthographic size.
 */
using UnityEngine;
using Xunit;
using T = ButtonScriptCS.ButtonType;
using static J01_StartUp;

public class J05_VideoSettings : GameTest
{
	static string Label(string name) { return GameObject.Find(name).GetComponent<TextMesh>().text; }

	/// <summary>
	/// The camera starts at size 1, so any later value proves the ResoFixer has set it. onlyOnce is
	/// passed through to show whether the fixer acts again after its first adjustment.
	/// </summary>
	static Camera Cam(string name, bool onlyOnce)
	{
		var cam = Make<Camera>(name);
		cam.orthographicSize = 1f;
		var fixer = cam.gameObject.AddComponent<ResoFixer>();
		fixer.onlyOnce = onlyOnce;
		return cam;
	}

	[Fact]
	public void Resolution_quality_FPS_and_fullscreen_buttons_change_the_screen_and_their_labels()
	{
		Camera cam = null, once = null;
		// With no frame cap set, the FPS label reads "-" until its button is pressed.
		Application.targetFrameRate = -1;
		Boot("settings", () => {
			Button("Resolution", 0f, T.Resolution, true, true);
			Button("Quality", -1f, T.Quality, false, true);
			Button("FPS", -2f, T.FPS);
			Button("Fullscreen", -3f, T.Fullscreen);
			cam = Cam("Cam", false);
			once = Cam("Once", true);
		});
		// One frame lets both ResoFixers run, taking the cameras from 1 to 5 at 1920x1080.
		Host.Step();
		Assert.Equal("RESOLUTION: 1920x1080", Label("Resolution"));
		Assert.Equal(5f, cam.orthographicSize);

		Press(KeyCode.RightArrow);
		Assert.Equal(1024, Screen.width);
		Assert.Equal(768, Screen.height);
		Assert.Equal("RESOLUTION: 1024x768", Label("Resolution"));
		Assert.Equal(0, PlayerPrefs.GetInt("Resolution"));
		// Only the camera whose fixer is not onlyOnce follows the new 1024x768 resolution. The
		// other keeps the 5 it got on the first frame.
		Assert.Equal(6.7f, cam.orthographicSize);
		Assert.Equal(5f, once.orthographicSize);

		Press(KeyCode.DownArrow);
		Assert.Equal("QUALITY: Fantastic", Label("Quality"));
		// Left lowers the quality one step, from Fantastic to level 4, named Beautiful, and saves
		// the level.
		Press(KeyCode.LeftArrow);
		Assert.Equal(4, QualitySettings.GetQualityLevel());
		Assert.Equal(4, PlayerPrefs.GetInt("Quality"));
		Assert.Equal("QUALITY: Beautiful", Label("Quality"));

		Press(KeyCode.DownArrow);
		Assert.Equal("FPS: -", Label("FPS"));
		Press(KeyCode.Return);
		Assert.Equal(30, Application.targetFrameRate);
		Assert.Equal("FPS: 30", Label("FPS"));

		Press(KeyCode.DownArrow);
		Assert.Equal("FULLSCREEN: ON", Label("Fullscreen"));
		Press(KeyCode.Return);
		Assert.False(Screen.fullScreen);
		Assert.False(PlayerPrefsX.GetBool("Fullscreen"));
		Assert.Equal("FULLSCREEN: OFF", Label("Fullscreen"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void At_the_largest_resolution_the_fullscreen_button_is_greyed_out_and_skipped()
	{
		ButtonScriptCS fps = null, full = null;
		Boot("settings", () => {
			fps = Button("FPS", 0f, T.FPS, true);
			full = Button("Fullscreen", -1f, T.Fullscreen);
		});
		// A single Down from FPS has to pass over the inactive Fullscreen button, so FPS stays the
		// active one.
		Press(KeyCode.DownArrow);
		Assert.True(fps.active);
		Assert.False(full.active);
		Assert.Equal(Color.black, full.myText.color);
	}

	[Fact]
	public void The_camera_button_steps_through_the_presets_and_the_distance_button_moves_by_five()
	{
		Boot("settings", () => {
			Button("Angle", 0f, T.CameraAngle, true);
			Button("Distance", -1f, T.CameraDist, false, true);
		});
		// Both labels show "-" until the camera button has been pressed once.
		Assert.Equal("CAMERA: -", Label("Angle"));
		Assert.Equal("Camera Distance: -", Label("Distance"));

		Press(KeyCode.Return);
		Assert.Equal("CAMERA: HIGH", Label("Angle"));
		// The first press picks HIGH, which sets the angle to -19 and the distance to 85. Two more
		// presses land on MEDIUM, saved as 1 with a distance of 79.
		Assert.Equal(-19f, GameManager.Instance.getCameraAngle());
		Assert.Equal("Camera Distance: 85", Label("Distance"));
		Press(KeyCode.Return);
		Press(KeyCode.Return);
		Assert.Equal("CAMERA: MEDIUM", Label("Angle"));
		Assert.Equal(1f, PlayerPrefs.GetFloat("CameraAngle"));
		Assert.Equal(79f, PlayerPrefs.GetFloat("maxCameraDistance"));

		// Left on the distance button lowers it by five: 79 - 5 = 74.
		Press(KeyCode.DownArrow);
		Press(KeyCode.LeftArrow);
		Assert.Equal("Camera Distance: 74", Label("Distance"));
	}

	[Fact]
	public void Shadows_and_antialiasing_only_show_the_quality_level_and_the_stored_setting()
	{
		// A stored antialiasing value of 2 is expected to show as 4X.
		PlayerPrefs.SetInt("Antialiasing", 2);
		Boot("settings", () => {
			Button("Shadows", 0f, T.Shadows, true);
			Button("AA", -1f, T.Antialiasing);
			Button("Quality", -2f, T.Quality, false, true);
		});
		Assert.Equal("SHADOWS: ON", Label("Shadows"));
		Assert.Equal("ANTIALIASING: 4X", Label("AA"));
		// Return on Shadows, then Down and Return on AA, leaves both labels as they were.
		Press(KeyCode.Return);
		Press(KeyCode.DownArrow);
		Press(KeyCode.Return);
		Assert.Equal("SHADOWS: ON", Label("Shadows"));
		Assert.Equal("ANTIALIASING: 4X", Label("AA"));

		Press(KeyCode.DownArrow);
		// Moving Quality to Fastest turns the shadows label to OFF, so that label follows the
		// quality level.
		Press(KeyCode.RightArrow);
		Assert.Equal("QUALITY: Fastest", Label("Quality"));
		Assert.Equal("SHADOWS: OFF", Label("Shadows"));
	}

	[Fact]
	public void DebugFps_shows_the_average_frame_rate_every_half_second()
	{
		Boot();
		var fps = Make<DebugFps>();
		fps.myText = fps.gameObject.AddComponent<GUIText>();
		// 20 frames fall short of half a second, so nothing is shown yet. By 35 frames the first
		// average, 60.0, has been written.
		Host.Step(20);
		Assert.Equal("", fps.myText.text);
		Host.Step(15);
		Assert.Equal("60.0FPS", fps.myText.text);

		// It also reads the kind of device used last, which GamepadManager keeps.
		Tap(KeyCode.Space);
		Assert.Equal(GameManager.ControlType.Keyboard, GameManager.Instance.currentControl);
		var pad = new InControl.InputDevice("Pad");
		InControl.InputManager.AttachDevice(pad);
		pad.SetControl(InControl.InputControlType.Action1, 1f);
		Host.Step();
		Assert.Equal(GameManager.ControlType.Gamepad, GameManager.Instance.currentControl);
	}
}
