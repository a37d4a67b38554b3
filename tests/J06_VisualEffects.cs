/*
 * Checks the camera effects that the settings toggles drive: VHS and CRT blur on a shared
 * postVHSPro and its vignette, the post-processing profile copies each camera receives, the VHS
 * transition played over a scene change, car lights, and two scripts that animate noise. Menu
 * builds each scene with the objects a test needs plus the buttons it presses. CameraFX is the
 * single camera rig that the first and third tests rebuild in every scene needing it.
 */
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityStandardAssets.ImageEffects;
using Xunit;
using T = ButtonScriptCS.ButtonType;

public class J06_VisualEffects : GameTest
{
	/// <summary>The kept effects camera: the VHS effect, its vignette and the transition that drives them.</summary>
	static CameraTransition CameraFX()
	{
		var go = new GameObject("Camera_FX");
		go.AddComponent<Camera>();
		var fx = go.AddComponent<FXCamera>();
		var t = go.AddComponent<CameraTransition>();
		// The transition and the FXCamera get the same postVHSPro instance, so a change made
		// through either is seen by both.
		t.myPostVHS = fx.myPostVHS = go.AddComponent<postVHSPro>();
		t.myVignet = go.AddComponent<VignetteAndChromaticAberration>();
		return t;
	}

	[Fact]
	public void The_VHS_and_CRT_toggles_switch_the_camera_effects_and_stay_saved()
	{
		CameraTransition fx = null;
		ButtonScriptCS vhs = null, crt = null;
		Menu("settings", () => {
			fx = CameraFX();
			vhs = Button("VideoFX", 0f, T.VideoFX, true);
			crt = Button("CRTBlur", -1f, T.CRTBlur);
		}, 5);
		// With nothing saved, VHS starts ON with its vignette, and CRT blur starts OFF.
		Assert.Equal("VHS FX: ON", vhs.myText.text);
		Assert.True(fx.myVignet.enabled);
		Assert.False(fx.myPostVHS.bleedOn);

		// Return on VHS turns the vignette off. Down, then Return on CRT blur, turns bleed and
		// signal noise on together.
		Click(KeyCode.Return);
		Assert.Equal("VHS FX: OFF", vhs.myText.text);
		Assert.False(fx.myVignet.enabled);
		Click(KeyCode.DownArrow);
		Click(KeyCode.Return);
		Assert.Equal("CRT BLUR: ON", crt.myText.text);
		Assert.True(fx.myPostVHS.bleedOn);
		Assert.True(fx.myPostVHS.signalNoiseOn);

		// The saved toggles outlive Host.Reset: a camera built in a fresh title scene starts with
		// the vignette off and bleed on.
		Host.Reset();
		Menu("title", () => fx = CameraFX(), 5);
		Assert.False(fx.myVignet.enabled);
		Assert.True(fx.myPostVHS.bleedOn);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void Saved_effects_go_to_the_cameras_copy_of_the_profile_and_only_a_live_camera_follows_a_toggle()
	{
		var profile = ScriptableObject.CreateInstance<PostProcessingProfile>();
		// Motion blur is on in the asset but has no saved value, so each camera's copy is expected
		// to turn it off.
		profile.motionBlur.enabled = profile.bloom.enabled = true;
		PlayerPrefsX.SetBool("Bloom", true);
		PlayerPrefsX.SetBool("Vignette", true);
		PostProcessingBehaviour fixedCam = null, liveCam = null;
		Menu("settings", () => {
			fixedCam = Make<PostProcessingBehaviour>("Camera");
			fixedCam.profile = profile;
			fixedCam.gameObject.AddComponent<PostProcessingUserSettings>();
			liveCam = Make<PostProcessingBehaviour>("LiveCamera");
			liveCam.profile = profile;
			liveCam.gameObject.AddComponent<PostProcessingUserSettings>().useUpdate = true;
			Button("MotionBlur", 0f, T.MotionBlur, true);
		}, 5);
		// Each camera must end up with its own profile, distinct from the asset and from the other
		// camera's. Toggling one therefore never reaches the shared asset.
		Assert.NotSame(profile, fixedCam.profile);
		Assert.NotSame(fixedCam.profile, liveCam.profile);
		Assert.False(fixedCam.profile.motionBlur.enabled);
		Assert.True(fixedCam.profile.bloom.enabled);
		// The saved Vignette reaches the live camera's copy but not the fixed camera's.
		Assert.False(fixedCam.profile.vignette.enabled);
		Assert.True(liveCam.profile.vignette.enabled);

		Click(KeyCode.Return);
		Assert.True(PlayerPrefsX.GetBool("MotionBlur"));
		Assert.True(liveCam.profile.motionBlur.enabled);
		Assert.False(fixedCam.profile.motionBlur.enabled);
		// The asset keeps the values set before the scene was built; neither copy wrote back to
		// it.
		Assert.True(profile.motionBlur.enabled);
		Assert.False(profile.vignette.enabled);
	}

	[Fact]
	public void A_level_change_plays_the_VHS_transition_on_the_kept_camera_and_it_settles_back()
	{
		CameraTransition fx = null;
		Host.RegisterScene("garage", () => CameraFX());
		Menu("title", () => {
			fx = CameraFX();
			Button("Garage", 0f, T.GoTo, true).goDestination = "garage";
		}, 5);
		// The tape noise starts the moment the GoTo button is pressed, before the scene has
		// changed.
		Tap(KeyCode.Return);
		Assert.True(fx.myPostVHS.tapeNoiseOn);
		Host.Step(4);
		Assert.Equal("garage", Scene());
		// After the load the kept camera is the only FXCamera, so the garage scene's own rig does
		// not remain beside it. Unity's bool conversion of fx checks that it was not destroyed.
		Assert.Single(Object.FindObjectsOfType<FXCamera>());
		Assert.True(fx);
		Assert.True(fx.myPostVHS.tapeNoiseAmount < 0.5f);

		Host.StepSeconds(1f);
		// After another second the effect is back at its resting values, with tape noise off.
		Assert.Equal(240f, fx.myPostVHS.screenLinesNum);
		Assert.Equal(0.64f, fx.myPostVHS.tapeNoiseAmount);
		Assert.False(fx.myPostVHS.tapeNoiseOn);
	}

	[Fact]
	public void Car_lights_follow_their_toggle_at_once()
	{
		Light light = null;
		ButtonScriptCS button = null;
		Menu("settings", () => {
			light = Make<Light>();
			light.gameObject.AddComponent<LightSettingDebug>().lights = new[] { light };
			button = Button("CarLights", 0f, T.CarLights, true);
		}, 5);
		// The light starts disabled and is switched on in the same click that flips the label.
		Assert.False(light.enabled);
		Click(KeyCode.Return);
		Assert.True(light.enabled);
		Assert.Equal("CAR LIGHTS: ON", button.myText.text);
	}

	[Fact]
	public void Kohina_steps_the_noise_texture_every_few_frames_and_CameraAnimTest_ping_pongs_it()
	{
		Kohina noise = null;
		CameraAnimTest anim = null;
		Menu("title", () => {
			noise = Make<Kohina>();
			noise.gameObject.AddComponent<MeshRenderer>();
			noise.random = false;
			noise.step = 5f;
			noise.slowness = 3f;
			noise.horizontalLock = true;
			anim = Make<CameraAnimTest>();
			anim.myPostVHS = anim.gameObject.AddComponent<postVHSPro>();
		}, 5);
		// With random off, three frames move the offset by exactly 0.99 vertically and, under
		// horizontalLock, not at all horizontally. step itself ends at 0.99.
		Vector2 offset = noise.GetComponent<Renderer>().material.mainTextureOffset;
		Host.Step(3);
		Vector2 next = noise.GetComponent<Renderer>().material.mainTextureOffset;
		Assert.Equal(0f, next.x);
		Assert.Equal(0.99f, next.y - offset.y, 4);
		Assert.Equal(0.99f, noise.step);

		// CameraAnimTest is expected to set tape noise to PingPong of the current time over 0.5,
		// and screen lines to 24 times that value.
		float t = Mathf.PingPong(Time.time, 0.5f);
		Assert.Equal(t, anim.myPostVHS.tapeNoiseAmount, 4);
		Assert.Equal(t * 24f, anim.myPostVHS.screenLinesNum, 4);
	}
}
