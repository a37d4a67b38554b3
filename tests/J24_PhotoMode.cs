/*
 * Checks photo mode entered from the pause menu button or the P key: the game stops, the camera is
 * freed from the car with its own fog and no motion blur, and Esc brings back the camera, the
 * components and the pause menu as they were.
 */
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;
using T = ButtonScriptCS.ButtonType;

public class J24_PhotoMode : GameTest
{
	/// <summary>
	/// Set by Level's scene setup so the tests can reach the GUI and camera after the scene is
	/// built.
	/// </summary>
	static GUIManagerCS gui;
	static Transform cam;

	/// <summary>A level with its GUI and a PhotoMode button in the pause menu.</summary>
	static void Level(System.Action fill = null)
	{
		J13_Heist.Level(() => {
			gui = J16_Hud.Hud();
			Button("Photo", 0f, T.PhotoMode, true).transform.SetParent(gui.pauseMenu.transform, false);
			cam = GameObject.Find("Main Camera").transform;
			fill?.Invoke();
		});
	}

	/// <summary>Esc, then the button.</summary>
	static void Enter()
	{
		Tap(KeyCode.Escape);
		// Waits for the pause menu before Return presses its PhotoMode button.
		Host.StepSeconds(0.5f);
		Tap(KeyCode.Return);
	}

	[Fact]
	public void The_PhotoMode_button_frees_the_camera_in_paused_time_and_Esc_puts_it_back()
	{
		PlayerPrefsX.SetBool("MotionBlur", true);
		PostProcessingBehaviour post = null;
		Level(() => {
			post = cam.gameObject.AddComponent<PostProcessingBehaviour>();
			post.profile = ScriptableObject.CreateInstance<PostProcessingProfile>();
			post.profile.motionBlur.enabled = true;
			cam.gameObject.AddComponent<PostProcessingUserSettings>();
		});
		Assert.True(post.profile.motionBlur.enabled);
		Vector3 start = cam.position;
		Enter();
		Assert.True(GameManager.Instance.isPhotoMode());
		Assert.False(post.profile.motionBlur.enabled);
		Assert.NotNull(cam.GetComponent<PhotoModeCtrl>());
		Assert.Equal(1800f, cam.GetComponent<Kino.Fog>().startDistance);
		Assert.False(gui.pauseMenu.activeSelf);
		Assert.False(gui.GetComponent<Camera>().enabled);
		Assert.Equal(0f, Time.timeScale);

		float time = Time.time;
		Host.SetKey(KeyCode.UpArrow, true);
		Host.StepSeconds(1f);
		Host.SetKey(KeyCode.UpArrow, false);
		Assert.True(cam.position.y > start.y + 1f);
		// Time.time did not move while the camera flew, so photo mode moves the camera while
		// timeScale is 0.
		Assert.Equal(time, Time.time);

		Tap(KeyCode.Escape);
		Assert.False(GameManager.Instance.isPhotoMode());
		// Esc restores the camera's start position and rotation and removes the photo-mode fog and
		// controller, leaving the game paused.
		Assert.Equal(start, cam.position);
		Assert.Equal(Quaternion.identity, cam.rotation);
		Assert.Null(cam.GetComponent<PhotoModeCtrl>());
		Assert.Null(cam.GetComponent<Kino.Fog>());
		Assert.True(gui.pauseMenu.activeSelf);
		Assert.True(gui.GetComponent<Camera>().enabled);
		Assert.True(GameManager.Instance.isPaused);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void The_photo_key_enters_from_play_and_the_camera_stays_above_and_near_the_car_and_a_levels_own_fog_stays()
	{
		Level(() => cam.gameObject.AddComponent<Kino.Fog>());
		Tap(KeyCode.P);
		Assert.True(GameManager.Instance.isPhotoMode());
		Vector3 car = J13_Heist.car.transform.position;
		Host.SetKey(KeyCode.DownArrow, true);
		Host.StepSeconds(10f);
		Host.SetKey(KeyCode.DownArrow, false);
		// Holding down for 10 s keeps the camera between 1.5 and 3 units above the car.
		Assert.InRange(cam.position.y - car.y, 1.5f, 3f);

		Host.SetKey(KeyCode.UpArrow, true);
		Host.StepSeconds(15f);
		Host.SetKey(KeyCode.UpArrow, false);
		Assert.InRange((cam.position - car).magnitude, 95f, 102f);

		Tap(KeyCode.Escape);
		// A fog the level already had is kept, unlike the one photo mode adds.
		Assert.NotNull(cam.GetComponent<Kino.Fog>());
	}
}
