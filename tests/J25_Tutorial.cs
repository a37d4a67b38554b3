/*
 * Checks the tutorial helpers: prompts that freeze time and hide the HUD until dismissed, save
 * points that move the respawn only while a Tutoriaali exists, and objects that hide or show by
 * the tutorialDisabled setting and whether the tutorial is done.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using T = ButtonScriptCS.ButtonType;

public class J25_Tutorial : GameTest
{
	/// <summary>
	/// Gives GUIManagerCS an empty object for each panel it switches, so prompts can hide and show
	/// them.
	/// </summary>
	static GUIManagerCS Gui()
	{
		var gui = Make<GUIManagerCS>();
		gui.hud = new GameObject("HUD");
		gui.pauseMenu = new GameObject("Pause");
		gui.VHSBg = new GameObject("VHS");
		gui.gameOverPhaseOne = new GameObject("Over1");
		gui.gameOverPhaseTwo = new GameObject("Over2");
		gui.varoitusmerkki = new GameObject("Warn");
		gui.kieltomerkki = new GameObject("Ban");
		return gui;
	}

	[Fact]
	public void A_prompt_freezes_the_tutorial_hides_the_HUD_and_Submit_after_its_delay_resumes()
	{
		GUIManagerCS gui = null;
		TutorialButton prompt = null;
		Menu("tutorial", () => {
			Make<Tutoriaali>();
			gui = Gui();
			prompt = Make<TutorialButton>("Prompt");
			prompt.myRends = new Renderer[] { prompt.gameObject.AddComponent<MeshRenderer>() };
			prompt.gameObject.SetActive(false);
		});
		Assert.True(gui.hud.activeSelf);

		prompt.gameObject.SetActive(true);
		// After half a second the prompt has stopped time and hidden the HUD, and it still hides
		// its own renderers.
		Host.StepSeconds(0.5f);
		Assert.Equal(0f, Time.timeScale);
		Assert.False(gui.hud.activeSelf);
		Assert.False(prompt.myRends[0].enabled);
		// Submit during the delay is ignored and the prompt stays up.
		Tap(KeyCode.Return);
		Assert.True(prompt.gameObject.activeSelf);

		// By now the prompt shows itself and accepts Submit, which closes it and restores time and
		// the HUD.
		Host.StepSeconds(1.2f);
		Assert.True(prompt.myRends[0].enabled);
		Tap(KeyCode.Return);
		Assert.False(prompt.gameObject.activeSelf);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Tutoriaali.Instance.getPauseStatus());
		Assert.True(gui.hud.activeSelf);
	}

	[Fact]
	public void A_prompt_opened_in_bullet_time_stays_frozen_until_clicked_then_time_runs_again()
	{
		TutorialButton prompt = null;
		Menu("tutorial", () => {
			Make<Tutoriaali>();
			prompt = Make<TutorialButton>("Prompt");
			prompt.myRends = new Renderer[0];
			prompt.gameObject.SetActive(false);
		});
		GameManager.Instance.BulletTime(1f);
		Host.Step();
		prompt.gameObject.SetActive(true);
		Host.StepSeconds(2f);
		Assert.Equal(0f, Time.timeScale);

		Tap(KeyCode.Return);
		// Closing the prompt sets time back to 1, not to the bullet-time scale it opened in.
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void A_save_point_moves_the_respawn_once_and_only_in_the_tutorial()
	{
		SavePoint save = null;
		Host.RegisterScene("tutorial", () => {
			save = Make<SavePoint>();
			save.gameObject.AddComponent<BoxCollider>().isTrigger = true;
			save.gameObject.AddComponent<MeshRenderer>();
			save.transform.position = new Vector3(10f, 0f, 5f);
			save.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
			save.respawn = new GameObject("Respawn").transform;
		});
		SceneManager.LoadScene("tutorial");
		Host.Step(2);
		Transform respawn = save.respawn;
		Assert.False(save.GetComponent<Renderer>().enabled);
		var car = new GameObject("Car");
		car.tag = "Player";
		car.AddComponent<BoxCollider>();
		car.AddComponent<Rigidbody>().isKinematic = true;

		car.transform.position = save.transform.position;
		Host.Step(2);
		// No Tutoriaali is in the scene yet, so touching the save point leaves the respawn at the
		// origin.
		Assert.Equal(Vector3.zero, respawn.position);

		// The car leaves and comes back so the trigger is entered again once a Tutoriaali exists.
		car.transform.position = Vector3.zero;
		Host.Step(2);
		Make<Tutoriaali>();
		car.transform.position = save.transform.position;
		Host.Step(2);
		Assert.Equal(new Vector3(10f, 0f, 5f), respawn.position);
		Assert.Equal(90f, respawn.eulerAngles.y, 3);
		// A used save point is destroyed, which Unity's == reports as null.
		Assert.True(save == null);

		// Tutoriaali stays in the scene that holds it, so the save points of the next level sleep as above.
		SceneManager.LoadScene("tutorial");
		Host.Step(2);
		Assert.True(Tutoriaali.Instance == null);
	}

	[Fact]
	public void Disabling_the_tutorial_in_the_menu_keeps_the_tutorial_only_objects()
	{
		ButtonScriptCS button = null;
		Menu("settings", () => {
			button = Button("Tutorial", 0f, T.TutorialDisable, true);
		});
		Host.RegisterScene("tutorial", () => Make<TutorialDisable>("Sign"));
		GameManager.Instance.setCompassDir(0);
		MySceneLoader.LoadLevel("tutorial");
		Host.Step(3);
		// With the tutorial enabled, the TutorialDisable object is gone on load.
		Assert.Null(GameObject.Find("Sign"));
		Assert.Equal("LOOT", GameManager.Instance.strCompassDir());

		SceneManager.LoadScene("settings");
		Host.Step(5);
		Assert.Equal("TUTORIAL: ENABLED", button.myText.text);
		Tap(KeyCode.Return);
		Assert.Equal("TUTORIAL: DISABLED", button.myText.text);
		MySceneLoader.LoadLevel("tutorial");
		Host.Step(3);
		Assert.NotNull(GameObject.Find("Sign"));
	}

	[Fact]
	public void TutorialDisableIfCompleted_hides_only_once_the_tutorial_is_done_and_disabled()
	{
		Host.RegisterScene("title", () => Make<TutorialDisableIfCompleted>("Nag"));
		Menu("tutorial", () => { });
		PlayerPrefsX.SetBool("tutorialDisabled", true);
		SceneManager.LoadScene("title");
		Host.Step();
		// tutorialDisabled alone does not hide the nag while the tutorial is not done.
		Assert.NotNull(GameObject.Find("Nag"));

		SceneManager.LoadScene("tutorial");
		Host.Step(2);
		// Home in the tutorial marks it done, and the nag is gone on the next title load.
		GameManager.Instance.Home();
		Assert.True(GameManager.Instance.isTutorialDone());
		SceneManager.LoadScene("title");
		Host.Step();
		Assert.Null(GameObject.Find("Nag"));
	}
}
