/*
 * Tests for the pause menu during a driving round built by J09_Driving.Round. Level registers the
 * blankLoader and title scenes, builds the GUIManagerCS panels, and fills the pause menu with the
 * given buttons, the first one focused. The tests check that Escape freezes time and movement,
 * that Retry reloads through blankLoader as a fresh round, that Quit goes to the title, and that a
 * pad's Start and Action2 pause and resume. They also check that nothing can pause once the round
 * is over.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using T = ButtonScriptCS.ButtonType;

public class J17_Pause : GameTest
{
	static GameManager GM { get { return GameManager.Instance; } }

	static GameObject Panel(string name, Transform parent = null)
	{
		var go = new GameObject(name);
		// With worldPositionStays false the panel keeps its local placement; a null parent leaves
		// it at the scene root.
		go.transform.SetParent(parent, false);
		return go;
	}

	/// <summary>
	/// The level with the HUD camera's GUIManagerCS and its screens; the pause menu holds the
	/// given buttons, the first one focused.
	/// </summary>
	static PC Level(params T[] buttons)
	{
		Host.RegisterScene("blankLoader", () => Make<BlankLoader>());
		Host.RegisterScene("title", () => { });
		return J09_Driving.Round(() => {
			var gui = Make<GUIManagerCS>("GUI");
			gui.hud = Panel("HUD");
			gui.pauseMenu = Panel("PauseMenu");
			gui.VHSBg = Panel("VHS");
			gui.gameOverPhaseOne = Panel("GameOver1");
			gui.gameOverPhaseTwo = Panel("GameOver2");
			gui.varoitusmerkki = Panel("Warning");
			gui.kieltomerkki = Panel("Prohibited");
			gui.steamStuff = Panel("Steam");
			for (int i = 0; i < buttons.Length; i++) {
				// Buttons are stacked one unit apart downward, and only the first starts with
				// focus.
				var b = Button(buttons[i].ToString(), -i, buttons[i], i == 0);
				b.transform.SetParent(gui.pauseMenu.transform, true);
			}
		});
	}

	/// <summary>
	/// GameObject.Find returns only active objects, so this reports whether the panel is currently
	/// shown.
	/// </summary>
	static bool Shown(string name) { return GameObject.Find(name) != null; }

	[Fact]
	public void Esc_pauses_the_round_with_the_menu_and_stops_time_and_Esc_resumes()
	{
		var pc = Level(T.Retry);
		Host.SetKey(KeyCode.W, true);
		Host.StepSeconds(0.5f);
		Tap(KeyCode.Escape);
		Assert.True(GM.getPauseStatus());
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Shown("PauseMenu"));
		Assert.True(Shown("VHS"));
		float z = pc.transform.position.z;
		Host.StepSeconds(1f);
		// While paused, the car does not move even though W is still held.
		Assert.Equal(z, pc.transform.position.z);

		Tap(KeyCode.Escape);
		Assert.False(GM.getPauseStatus());
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Shown("PauseMenu"));
		Host.StepSeconds(0.5f);
		// After resuming, the car moves more than 3 units forward in half a second.
		Assert.True(pc.transform.position.z > z + 3f);
	}

	[Fact]
	public void Retry_in_the_pause_menu_reloads_the_level_through_blankLoader_as_a_fresh_round()
	{
		string seen = null;
		var pc = Level(T.Retry);
		// Records each newly active scene so the reload route can be checked as a sequence.
		SceneManager.activeSceneChanged += (a, b) => seen += b.name + ";";
		GM.AlertCops();
		pc.gameObject.SendMessage("GotShot", 3);
		Host.Step(2);
		// A fresh car has 8 HP, so three shots leave 8 - 3 = 5.
		Assert.Equal(5, GM.getPlayerHP());

		Tap(KeyCode.Escape);
		Host.StepSeconds(0.5f);
		Tap(KeyCode.Return);
		Host.Step(3);

		Assert.Equal("blankLoader;desert;", seen);
		Assert.Equal("desert", PlayerPrefs.GetString("NextLevel"));
		// The old car has been destroyed, and a new player object with full HP has replaced it.
		Assert.False(pc);
		Assert.Equal(8, GameObject.FindWithTag("Player").GetComponent<Hitpoints>().hp);
		Assert.False(GM.getChaseStatus());
		Assert.False(GM.getPauseStatus());
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void Quit_leaves_the_round_for_the_title_where_menus_count_as_paused()
	{
		Level(T.Quit);
		GM.AlertCops();
		Tap(KeyCode.Escape);
		Host.StepSeconds(0.5f);
		Tap(KeyCode.Return);
		Host.Step(3);
		Assert.Equal("title", Scene());
		// Menus count as paused, yet time runs at normal speed on the title.
		Assert.True(GM.getPauseStatus());
		Assert.Equal(1f, Time.timeScale);
		// Quitting a chase does not add a death to the map.
		Assert.Equal(0, GM.getCurrentMap().deathCount);
	}

	[Fact]
	public void The_pads_Start_pauses_and_Cancel_resumes_but_nothing_pauses_after_the_round()
	{
		var pc = Level(T.Retry);
		var pad = new InControl.InputDevice("Pad 1");
		InControl.InputManager.AttachDevice(pad);
		// Start counts once pressed and released across two frames.
		pad.SetControl(InControl.InputControlType.Start, 1f);
		Host.Step();
		pad.SetControl(InControl.InputControlType.Start, 0f);
		Host.Step();
		Assert.True(GM.getPauseStatus());
		pad.SetControl(InControl.InputControlType.Action2, 1f);
		Host.Step();
		pad.SetControl(InControl.InputControlType.Action2, 0f);
		Host.Step();
		Assert.False(GM.getPauseStatus());

		// 20 shots are more than the car's HP, which ends the round.
		pc.gameObject.SendMessage("GotShot", 20);
		Host.Step(2);
		Assert.True(GM.isGameOver());
		Tap(KeyCode.Escape);
		// After game over, Escape neither pauses nor opens the pause menu; the game-over screen
		// stays up.
		Assert.False(GM.getPauseStatus());
		Assert.False(Shown("PauseMenu"));
		Assert.True(Shown("GameOver1"));
	}
}
