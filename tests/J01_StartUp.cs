/*
 * Drives the game's start-up through the scenes that Boot registers and checks what it leaves
 * behind. The checks cover the managers and the Persistent object, the first-run defaults written
 * to PlayerPrefs.json, choices kept across a Host.Reset, and a single copy of each manager after
 * preload loads again. They also cover the Preloader sending title back to preload when no
 * GameManager exists, and where Backspace leads. Each test registers the scenes it needs with
 * Host.RegisterScene before it loads one.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using T = ButtonScriptCS.ButtonType;

public class J01_StartUp : GameTest
{
	/// <summary>
	/// The game's start: "preload" with the persistent managers and a GoTo to <paramref name="first"/>;
	/// "title" with Preloader and its menu; "blankLoader"; "hardReset"; and the first menu's own fill.
	/// </summary>
	internal static void Boot(string first = "title", System.Action fill = null)
	{
		Host.RegisterScene("preload", () => {
			Managers(true);
			Make<MyTimer>(); Make<FirstBootSettings>();
			Make<DontDestroy>("Persistent");
			Make<GoTo>().whereTo = first;
		});
		Host.RegisterScene("title", () => {
			Make<Preloader>();
			Make<FirstRunOnly>("Intro");
			Button("Play", 0f, T.GoTo, true).goDestination = "stageSelect";
			Button("Settings", -1f, T.GoTo).goDestination = "settings";
			if (first == "title") fill?.Invoke();
		});
		Host.RegisterScene("blankLoader", () => Make<BlankLoader>());
		Host.RegisterScene("hardReset", () => Make<HardReset>());
		// When the first menu is not title, the fill becomes that scene's own contents, or an
		// empty scene if no fill is given, so preload's GoTo has somewhere to land.
		if (first != "title") Host.RegisterScene(first, fill ?? (() => { }));
		SceneManager.LoadScene("preload");
		Host.Step(5);
	}

	[Fact]
	public void Preload_creates_the_managers_writes_first_run_defaults_and_goes_to_title()
	{
		Boot();

		Assert.Equal("title", Scene());
		Assert.NotNull(GameManager.Instance);
		Assert.True(UpgradeManager.Instance && GamepadManager.Instance && ChallengeManager.Instance
			&& NaviManager.Instance && SoundManager.Instance && MyTimer.Instance);
		Assert.NotNull(GameObject.Find("Persistent"));
		Assert.False(GameManager.Instance.isFirstRunDone());
		// The saved file holds each key as a type tag and a string value, as these checks read it:
		// CurrentLevel as ["s","tutorial"] and AmbientVolume as ["i","6"].
		string saved = File.ReadAllText(Path.Combine(dataDir, "PlayerPrefs.json"));
		Assert.Contains("\"CurrentLevel\":[\"s\",\"tutorial\"]", saved);
		Assert.Contains("\"AmbientVolume\":[\"i\",\"6\"]", saved);
		Assert.True(PlayerPrefsX.GetBool("VideoFX") && PlayerPrefsX.GetBool("CarLights") && PlayerPrefsX.GetBool("CompassToggle"));
		Assert.Equal(1, PlayerPrefs.GetInt("previousTrophyLevel"));
		// Sixty more frames must leave the game on title, with no exceptions thrown.
		Host.Step(60);
		Assert.Equal("title", Scene());
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void A_later_run_keeps_stored_choices_and_hides_first_run_only_objects()
	{
		Boot();
		Assert.True(GameObject.Find("Intro").activeSelf);
		PlayerPrefsX.SetBool("Bloom", false);
		// An empty CurrentLevel is saved here, yet after the restart the test expects tutorial
		// again, while the stored Bloom value of false survives.
		PlayerPrefs.SetString("CurrentLevel", "");
		GameManager.Instance.Save();
		Host.Step();

		// After Host.Reset the second Boot finds the first run marked done, and the Intro object
		// is no longer there.
		Host.Reset();
		Boot();
		Assert.False(PlayerPrefsX.GetBool("Bloom"));
		Assert.Equal("tutorial", PlayerPrefs.GetString("CurrentLevel"));
		Assert.True(GameManager.Instance.isFirstRunDone());
		Assert.Null(GameObject.Find("Intro"));
	}

	[Fact]
	public void Preload_again_keeps_one_of_each_manager_and_the_timer_runs_on()
	{
		Boot();
		var gm = GameManager.Instance;
		MyTimer.Instance.addTime(2f);
		MySceneLoader.LoadLevel("preload");
		Host.StepSeconds(1f);

		Assert.Equal("title", Scene());
		Assert.Same(gm, GameManager.Instance);
		// Loading preload again runs Managers(true) a second time, yet each manager type keeps one
		// instance and GameManager.Instance stays the same object.
		Assert.Single(Object.FindObjectsOfType<GameManager>());
		Assert.Single(Object.FindObjectsOfType<NaviManager>());
		Assert.Single(Object.FindObjectsOfType<MyTimer>());
		Assert.Single(Object.FindObjectsOfType<SoundManager>());
		Assert.InRange(MyTimer.Instance.getTime(), 0.9f, 1.1f);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void Title_without_a_GameManager_sends_back_to_preload_at_most_three_tries()
	{
		int preloads = 0;
		SceneManager.activeSceneChanged += (a, b) => { if (b.name == "preload") preloads++; };
		// This preload has only a GoTo and no managers, so title's Preloader finds no GameManager.
		Host.RegisterScene("preload", () => Make<GoTo>());
		Host.RegisterScene("title", () => Make<Preloader>());
		Host.RegisterScene("blankLoader", () => Make<BlankLoader>());
		SceneManager.LoadScene("title");
		Host.Step(60);

		// The test counts two visits to preload, and the game ends on title with the Preloader key
		// back at 0.
		Assert.Equal(2, preloads);
		Assert.Equal("title", Scene());
		Assert.Equal(0, PlayerPrefs.GetInt("Preloader"));
	}

	[Fact]
	public void Backspace_on_title_loads_hardReset_but_not_elsewhere()
	{
		string seen = "";
		// The listener is added after Boot, so the start-up scene changes are not recorded;
		// Backspace here, on settings, must change no scene.
		Boot("settings", () => Make<Preloader>());
		SceneManager.activeSceneChanged += (a, b) => seen += b.name + ";";
		Tap(KeyCode.Backspace);
		Host.Step(3);
		Assert.Equal("", seen);

		MySceneLoader.LoadLevel("title");
		Host.Step(3);
		Tap(KeyCode.Backspace);
		Host.Step(10);
		// Each LoadLevel passes through blankLoader. The trace goes to title, then Backspace leads
		// to hardReset, which goes to preload, whose GoTo returns to settings, the first menu Boot
		// was given.
		Assert.Equal("blankLoader;title;blankLoader;hardReset;blankLoader;preload;blankLoader;settings;", seen);
	}
}
