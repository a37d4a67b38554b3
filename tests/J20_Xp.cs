/*
 * Tests of how the game counts XP and what it unlocks, with the Steam client reported as not
 * running for each test. Start loads a preload scene holding the persistent managers and Steam
 * objects, gives them three frames, then loads the requested scene. Round plays a chase with a
 * money reward, then ends it at the exit or with a crash. The helpers build XP bars, trophy
 * shelves that show a child cup, and notifiers. The tests check the XP kept after a round, trophy
 * windows, one-time map news, and the animated XP bar.
 */
using System;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>XP as the game counts it without Steam (Steam's own count is J23's).</summary>
public class J20_Xp : GameTest
{
	/// <summary>
	/// The constructor switches Steam off, and Dispose switches it back on after the base cleanup.
	/// </summary>
	public J20_Xp() { SteamAPI.ClientRunning = false; }

	public override void Dispose() { base.Dispose(); SteamAPI.ClientRunning = true; }

	/// <summary>The "preload" scene's persistent managers, a few frames for Steam's stats, then the given scene.</summary>
	internal static void Start(string scene, Action fill = null)
	{
		Host.RegisterScene("preload", () => {
			Managers();
			Make<SteamManager>();
			var steam = new GameObject("SteamStatsAndAchievements");
			// The component type is found by name in GameManager's assembly and added through
			// reflection.
			steam.AddComponent(typeof(GameManager).Assembly.GetType("SteamStatsAndAchievements"));
			steam.AddComponent<DontDestroy>();
		});
		Host.RegisterScene(scene, fill ?? (() => { }));
		SceneManager.LoadScene("preload");
		Host.Step(3);
		SceneManager.LoadScene(scene);
		Host.Step();
	}

	/// <summary>A round as the level's scripts play it: the chase starts, money is picked up, then the exit or a crash.</summary>
	internal static void Round(int money, float chase, bool escape)
	{
		GameManager.Instance.AlertCops();
		GameManager.Instance.RewardPlayer(money);
		Host.StepSeconds(chase);
		if (escape) GameManager.Instance.Home(); else GameManager.Instance.CarCrash();
		Host.Step();
	}

	static Healthbar Bar(Healthbar.ProgressBar type)
	{
		var bar = Make<Healthbar>(type.ToString());
		bar.progressBarType = type;
		bar.chaseOnly = false;
		bar.myText = bar.gameObject.AddComponent<TextMesh>();
		return bar;
	}

	static TrophyActivity Shelf(int min, int max, bool hide)
	{
		var shelf = Make<TrophyActivity>();
		shelf.minimumLevel = min;
		shelf.maximumLevel = max;
		shelf.hideAfterMaximum = hide;
		new GameObject("Cup").transform.SetParent(shelf.transform);
		return shelf;
	}

	static bool Shown(TrophyActivity shelf) { return shelf.transform.GetChild(0).gameObject.activeSelf; }

	static ProgressNotifier Notifier(bool visit)
	{
		var n = Make<ProgressNotifier>();
		n.setVisited = visit;
		n.myText = n.gameObject.AddComponent<TextMesh>();
		return n;
	}

	[Fact]
	public void A_rounds_XP_is_kept_and_raises_the_trophy_opens_a_map_and_fills_the_XP_bar()
	{
		PlayerPrefs.SetInt("nExperience", 9900);
		Start("desert");
		Assert.False(GameManager.Instance.isMapUnlocked("winter"));

		Round(25000, 10.5f, true);
		// A 25000 reward during a chase takes XP from 9900 to 35000.
		Assert.Equal(35000, PlayerPrefs.GetInt("nExperience"));

		ProgressNotifier news = null; TrophyActivity shelf = null; Healthbar bar = null;
		Host.RegisterScene("title", () => { news = Notifier(false); shelf = Shelf(2, 9999, false); bar = Bar(Healthbar.ProgressBar.xp); });
		SceneManager.LoadScene("title");
		Host.Step(2);
		Assert.Equal("*NEW* Small Timer", news.myText.text);
		Assert.True(Shown(shelf));
		Assert.Equal("XP 35000/50000", bar.myText.text);
		// The XP bar shows 35000 of the next threshold, 50000, with an x scale of 1.5.
		Assert.Equal(1.5f, bar.transform.localScale.x, 3);
		Assert.True(GameManager.Instance.isMapUnlocked("winter"));
		// That XP opens winter but not coast.
		Assert.False(GameManager.Instance.isMapUnlocked("coast"));
	}

	[Fact]
	public void Trophies_show_inside_their_XP_window_and_news_ends_once_the_trophy_room_is_seen()
	{
		PlayerPrefs.SetInt("nExperience", 150000);
		TrophyActivity reached = null, outgrown = null, ahead = null, noLimit = null;
		TrophyVisibility cup = null, topCup = null;
		ProgressNotifier news = null;
		Start("title", () => {
			reached = Shelf(4, 5, true);
			outgrown = Shelf(2, 4, true);
			ahead = Shelf(5, 9999, false);
			noLimit = Shelf(1, 2, true);
			noLimit.maximumExp = 0;
			cup = Make<TrophyVisibility>(); cup.gameObject.AddComponent<MeshRenderer>(); cup.minimumLevel = 5;
			topCup = Make<TrophyVisibility>(); topCup.gameObject.AddComponent<MeshRenderer>();
			topCup.minimumLevel = 4; topCup.maximumLevel = 6; topCup.hideAfterMaximum = true;
			news = Notifier(false);
		});
		Host.Step();
		Assert.True(Shown(reached));
		// At 150000 XP, a shelf with hideAfterMaximum and a window of 2 to 4 is hidden, while one
		// with a window of 4 to 5 shows.
		Assert.False(Shown(outgrown));
		Assert.False(Shown(ahead));
		// A maximumExp of 0 keeps this shelf shown despite its maximum of 2 and hideAfterMaximum.
		Assert.True(Shown(noLimit));
		Assert.False(cup.GetComponent<Renderer>().enabled);
		Assert.True(topCup.GetComponent<Renderer>().enabled);
		Assert.Equal("*NEW* Crew Boss", news.myText.text);

		Host.RegisterScene("garage", () => Notifier(true));
		SceneManager.LoadScene("garage");
		SceneManager.LoadScene("title");
		Host.Step();
		// Visiting the garage with setVisited marks the trophy news as seen, so the title shows
		// none.
		Assert.Equal("", news.myText.text);
	}

	[Fact]
	public void Map_news_comes_once_when_XP_opens_a_map_but_not_for_maps_open_at_the_first_start()
	{
		PlayerPrefs.SetInt("nExperience", 60000);
		Start("desert");
		// Maps already open at the first start bring no news.
		Assert.False(GameManager.Instance.nextLevelNowUnlocked());
		Assert.False(GameManager.Instance.isMapUnlocked("peaks"));

		Round(39900, 10.5f, false);
		Assert.True(GameManager.Instance.isMapUnlocked("peaks"));
		Assert.True(GameManager.Instance.nextLevelNowUnlocked());
		// The news reports true only once; a second call returns false.
		Assert.False(GameManager.Instance.nextLevelNowUnlocked());
	}

	[Fact]
	public void The_animated_XP_bar_fills_in_a_second_and_a_half_and_past_the_last_step_the_bar_is_full()
	{
		PlayerPrefs.SetInt("nExperience", 10000);
		Healthbar anim = null, bar = null;
		Start("title", () => { anim = Bar(Healthbar.ProgressBar.xpAnim); bar = Bar(Healthbar.ProgressBar.xp); });
		Host.StepSeconds(0.75f);
		// Halfway through its 1.5-second fill, the animated bar is near 0.75.
		Assert.InRange(anim.transform.localScale.x, 0.7f, 0.8f);
		Host.StepSeconds(1f);
		Assert.Equal(1.5f, anim.transform.localScale.x, 3);

		PlayerPrefs.SetInt("nExperience", 400000);
		Host.Step();
		// Past the last threshold, the animated bar drops near zero while the plain bar shows 3
		// and the raw XP over 350000.
		Assert.True(anim.transform.localScale.x < 0.1f);
		Assert.Equal(3f, bar.transform.localScale.x, 3);
		Assert.Equal("XP 400000/350000", bar.myText.text);
	}
}
