/*
 * Tests for the in-level HUD, the pause overlay and the two-phase end screen. Hud builds a
 * GUIManagerCS with a camera and named child panels, and its first end-screen panel carries the
 * continue button and its text. Text attaches a HUDText bound to one property under a panel and
 * returns the TextMesh that the test reads. Continue taps through both end-screen phases in the
 * order the screens need. The tests cover a wreck, a won round whose total counts up, HP markers,
 * the health bar with its hurt flash, and sprites that hide while paused or appear on a timer.
 */
using UnityEngine;
using Xunit;
using P = HUDText.Property;

public class J16_Hud : GameTest
{
	/// <summary>The level's GUI: GUIManagerCS with its HUD camera and screens; the first end screen holds the continue button.</summary>
	internal static GUIManagerCS Hud()
	{
		var gui = Make<GUIManagerCS>("GUI");
		gui.gameObject.AddComponent<Camera>();
		// Every panel becomes a child of the GUI object, so the tests can count and find markers
		// through gui.hud.transform.
		System.Func<string, GameObject> part = name => {
			var go = new GameObject(name);
			go.transform.parent = gui.transform;
			return go;
		};
		gui.hud = part("HUD"); gui.pauseMenu = part("PauseMenu"); gui.VHSBg = part("VHS");
		gui.gameOverPhaseOne = part("PhaseOne"); gui.gameOverPhaseTwo = part("PhaseTwo");
		gui.varoitusmerkki = part("Warning"); gui.kieltomerkki = part("Prohibited"); gui.steamStuff = part("Steam");
		gui.gameOverPhaseOne.AddComponent<ButtonBusted>();
		// The busted text component writes into the TextMesh on the same panel, and the tests read
		// "PRESS ENTER" from it.
		gui.gameOverPhaseOne.AddComponent<BustedTextCtrlDependant>().myText = gui.gameOverPhaseOne.AddComponent<TextMesh>();
		return gui;
	}

	/// <summary>
	/// onlyChase defaults to true for HUD texts; end-screen texts pass false so they show outside a
	/// chase.
	/// </summary>
	static TextMesh Text(GameObject screen, P property, bool onlyChase = true)
	{
		var go = new GameObject(property.ToString());
		go.transform.parent = screen.transform;
		var text = go.AddComponent<HUDText>();
		text.myProperty = property;
		text.onlyChase = onlyChase;
		// The same TextMesh is both given to HUDText and returned, so the test reads exactly what
		// HUDText writes.
		return text.myTextMesh = go.AddComponent<TextMesh>();
	}

	static GameManager GM { get { return GameManager.Instance; } }

	static void Continue(GUIManagerCS gui)
	{
		while (!gui.gameOverPhaseOne.activeSelf) Host.Step();
		// The first Return, pressed as soon as phase one shows, must not open the results yet; the
		// second, pressed half a second later, does.
		Tap(KeyCode.Return);
		Assert.False(gui.gameOverPhaseTwo.activeSelf);
		Host.StepSeconds(0.5f);
		Tap(KeyCode.Return);
		Host.Step(2);
	}

	[Fact]
	public void A_wreck_shows_the_end_screen_and_Confirm_after_its_delay_shows_the_results()
	{
		GUIManagerCS gui = null;
		TextMesh title = null, content = null;
		J13_Heist.Level(() => {
			gui = Hud();
			title = Text(gui.gameOverPhaseTwo, P.titleGameOver, false);
			content = Text(gui.gameOverPhaseTwo, P.resultContent, false);
			// Placed at y = -50, so moving the car to y = -60 below it counts as a wreck.
			new GameObject("KillFloor").AddComponent<KillPlayerBelowThis>().transform.position = Vector3.down * 50f;
		});
		Assert.True(gui.hud.activeSelf);
		Assert.False(gui.pauseMenu.activeSelf || gui.VHSBg.activeSelf || gui.gameOverPhaseOne.activeSelf);

		Tap(KeyCode.Escape);
		Assert.True(gui.pauseMenu.activeSelf && gui.VHSBg.activeSelf);
		// Pausing freezes time entirely, not just the HUD.
		Assert.Equal(0f, Time.timeScale);
		Host.StepSeconds(0.5f);
		Tap(KeyCode.Escape);
		Assert.False(gui.pauseMenu.activeSelf);

		J13_Heist.car.transform.position = Vector3.down * 60f;
		while (!gui.gameOverPhaseOne.activeSelf) Host.Step();
		Host.Step();
		Assert.Equal(GameManager.GamePhase.GameOverAnim, GM.currentPhase);
		Assert.False(gui.hud.activeSelf);
		Assert.Equal("PRESS ENTER", gui.gameOverPhaseOne.GetComponent<TextMesh>().text);
		// During the game-over animation, Escape must not open the pause menu.
		Tap(KeyCode.Escape);
		Assert.False(gui.pauseMenu.activeSelf);

		Continue(gui);
		Assert.Equal(GameManager.GamePhase.GameOver, GM.currentPhase);
		Assert.False(gui.gameOverPhaseOne.activeSelf);
		Assert.True(gui.gameOverPhaseTwo.activeSelf && gui.VHSBg.activeSelf);
		Assert.Equal("WRECKED!", title.text);
		// The results start with the money, the bag count "0/1" and a third value of 0, each on
		// its own line.
		Assert.StartsWith("$0\n0/1\n0\n", content.text);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void The_HUD_follows_the_heist_and_a_won_round_counts_the_total_up()
	{
		GUIManagerCS gui = null;
		TextMesh money = null, clock = null, loot = null, total = null;
		GUITester tester = null;
		J13_Heist.Level(() => {
			gui = Hud();
			money = Text(gui.hud, P.money);
			clock = Text(gui.hud, P.timeLeft);
			clock.GetComponent<HUDText>().myBg = clock.gameObject.AddComponent<MeshRenderer>();
			loot = Text(gui.hud, P.location);
			total = Text(gui.gameOverPhaseTwo, P.resultTotalSum, false);
			tester = gui.hud.AddComponent<GUITester>();
			tester.hpMarker = Host.Prefab("Marker");
			tester.hpMarkerBG = Host.Prefab("MarkerBG");
			tester.hpRoot = gui.hud.transform;
			System.Func<string, TextMesh> line = name => { var go = new GameObject(name); go.transform.parent = gui.hud.transform; return go.AddComponent<TextMesh>(); };
			tester.time = line("Time"); tester.moneyCurrent = line("Money"); tester.moneyMultiplier = line("Multiplier");
			tester.bagCount = line("Bags"); tester.targetPlace = line("Target"); tester.hp = line("HP");
		});
		Host.StepSeconds(1.5f);
		// The money text is chase-only, so it stays empty before the chase starts.
		Assert.Equal("", money.text);
		Assert.Equal("$0", tester.moneyCurrent.text);
		Assert.Equal("Loot: 0/1", tester.bagCount.text);
		Assert.Equal("TARGET: BANK", tester.targetPlace.text);
		Assert.Equal("HP: " + GM.getCurrentMaxHP(), tester.hp.text);
		int markers = 0;
		// Unity names instantiated copies with a "(Clone)" suffix, so this counts only the active
		// HP markers under the HUD.
		foreach (Transform t in gui.hud.transform) if (t.name == "Marker(Clone)" && t.gameObject.activeSelf) markers++;
		Assert.Equal(GM.getCurrentMaxHP(), markers);

		J13_Heist.DriveTo(new Vector3(95f, 0f, 0f));
		Assert.Equal("$0 X1", money.text);
		Assert.Matches(@"^00:3\d\.\d\d$", clock.text);
		var bar = clock.GetComponent<HUDText>().myBg;
		Assert.True(bar.enabled);
		// The bar width scales 2.65 by the share of 40 seconds left: 40 s gives 2.65 and 20 s
		// gives 1.325, checked to one decimal.
		Assert.Equal(2.65f * GM.getTimeLeft() / 40f, bar.transform.localScale.x, 1);
		Assert.Equal("0/1", loot.text);

		J13_Heist.DriveTo(new Vector3(0f, 0f, 195f), 0.5f);
		int reward = GM.currentMoney;
		// Reaching the goal with the loot doubles the multiplier shown next to the money, and the
		// clock switches to a time-bonus message.
		Assert.Equal("$" + reward + " X2", money.text);
		Assert.StartsWith("TIME BONUS +$", clock.text);
		Assert.Equal("1/1", loot.text);
		Assert.Equal("X2", tester.moneyMultiplier.text);

		J13_Heist.DriveTo(new Vector3(-200f, 0f, 0f), 0.1f);
		Continue(gui);
		Assert.Equal(GameManager.GamePhase.Won, GM.currentPhase);
		// Right after the results open, the total has not yet reached the reward; two seconds
		// later it shows the full amount in colour.
		Assert.DoesNotContain("$" + reward + "<", total.text);
		Host.StepSeconds(2f);
		Assert.Equal("<color=#35A4C9FF>$" + reward + "</color>", total.text);
	}

	[Fact]
	public void A_hit_hides_as_many_HP_markers()
	{
		GUITester tester = null;
		J13_Heist.Level(() => {
			Make<ExplosionPooler>();
			tester = Make<GUITester>();
			tester.hpMarker = Host.Prefab("Marker");
			tester.hpMarkerBG = Host.Prefab("MarkerBG");
			tester.hpRoot = tester.transform;
			System.Func<TextMesh> line = () => new GameObject("Line").AddComponent<TextMesh>();
			tester.time = line(); tester.moneyCurrent = line(); tester.moneyMultiplier = line();
		});
		Host.StepSeconds(1f);
		// Three points of damage should hide exactly three markers, leaving max - 3 active.
		J13_Heist.car.GetComponent<Hitpoints>().GotHit(3);
		Host.Step(2);
		int markers = 0;
		foreach (Transform t in tester.transform) if (t.name == "Marker(Clone)" && t.gameObject.activeSelf) markers++;
		Assert.Equal(GM.getCurrentMaxHP() - 3, markers);
	}

	[Fact]
	public void A_hit_shortens_the_health_bar_and_the_hurt_flash_redraws_the_meter_and_reddens()
	{
		Healthbar bar = null;
		HUDMeter meter = null;
		HPColor flash = null;
		J13_Heist.Level(() => {
			Make<ExplosionPooler>();
			bar = Make<Healthbar>();
			bar.chaseOnly = false;
			bar.rendi = bar.gameObject.AddComponent<MeshRenderer>();
			bar.myText = bar.gameObject.AddComponent<TextMesh>();
			meter = Make<HUDMeter>();
			meter.marker = Host.Prefab("Marker");
			meter.onlyChase = false;
			flash = Make<HPColor>();
			flash.gameObject.AddComponent<MeshRenderer>();
		});
		Host.StepSeconds(1f);
		int max = GM.getCurrentMaxHP();
		Assert.Equal(max + "/" + max, bar.myText.text);
		Assert.Equal(1f, bar.transform.localScale.x);
		Assert.NotEqual(Color.red, flash.rendi.material.color);

		J13_Heist.car.GetComponent<Hitpoints>().GotHit(3);
		Host.Step(2);
		Assert.Equal((max - 3) + "/" + max, bar.myText.text);
		// The bar's x scale is the HP fraction, so if max were 8, a hit of 3 would give 5/8 =
		// 0.625.
		Assert.Equal((max - 3f) / max, bar.transform.localScale.x, 3);
		Assert.Equal(bar.healthCritical, bar.rendi.material.color);
		Assert.Equal(Color.red, flash.rendi.material.color);
		for (int i = 0; i < max; i++)
			Assert.Equal(i < max - 3, meter.transform.GetChild(i).gameObject.activeSelf);
	}

	[Fact]
	public void Pausing_hides_the_HUD_sprites_and_timed_ones_show_and_go_on_schedule()
	{
		Renderer plain = null, delayed = null, sign = null;
		SpriteRenderer fading = null;
		TextMesh tip = null;
		J13_Heist.Level(() => {
			plain = Make<HideWhilePaused>().rendi = new GameObject("Plain").AddComponent<MeshRenderer>();
			var later = Make<Delayed>();
			later.myRends = new Renderer[] { delayed = later.gameObject.AddComponent<MeshRenderer>() };
			var grow = Make<AnimateScale>();
			sign = grow.rendi = grow.gameObject.AddComponent<SpriteRenderer>();
			var fade = Make<FadeSprite>();
			fading = fade.mySprite = fade.gameObject.AddComponent<SpriteRenderer>();
			var tips = Make<RandomTips>();
			// Both tips are the same, so whichever one is picked at random, the shown text is
			// "DRIVE".
			tips.tips = new[] { "Drive", "Drive" };
			tip = tips.myText = tips.gameObject.AddComponent<TextMesh>();
		});
		Assert.True(plain.enabled);
		Assert.False(delayed.enabled || sign.enabled);
		Host.StepSeconds(1f);
		Assert.Equal("DRIVE", tip.text);
		// One second in, the fading sprite is partway through its fade.
		Assert.InRange(fading.color.a, 0.2f, 0.8f);

		GM.Pause();
		Host.Step(2);
		Assert.False(plain.enabled || fading.enabled);
		// The second Pause call toggles the pause back off.
		GM.Pause();
		Host.StepSeconds(1.5f);
		Assert.True(plain.enabled);
		Assert.True(sign.enabled);
		// By now the fading sprite's object has been deactivated, while the timed sign has
		// appeared.
		Assert.False(fading.gameObject.activeSelf);
		Host.StepSeconds(0.5f);
		Assert.True(delayed.enabled);
		Assert.True(sign.transform.localScale.x > 0.5f);
		// The sign is gone about ten seconds after the level started.
		Host.StepSeconds(7.5f);
		Assert.False(sign.gameObject.activeSelf);
	}
}
