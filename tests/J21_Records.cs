/*
 * Checks that a round's records reach the save file and the per-map stats text, and that robbing
 * every spot clears a map. It also checks that a bad save is replaced, that finishing every story
 * map sets a flag the title reads, and how the summary and pref labels format numbers. Scenes come
 * from setup actions handed to J20_Xp.Start or Host.RegisterScene, and Host.Reset keeps the save
 * folder, so a later start reads what an earlier one wrote.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using PT = PlayerPrefTextString.PrefType;

public class J21_Records : GameTest
{
	/// <summary>
	/// Builds a scene setup that places n money spawn points named Bank0, Bank1 and so on; the
	/// stats text counts robberies against this number, as in 0/2.
	/// </summary>
	static Action Spots(int n) { return () => { for (int i = 0; i < n; i++) new GameObject("Bank" + i).AddComponent<MoneySpawnpoint>(); }; }

	/// <summary>A bag robbed and delivered, as MoneyBag and HeistGoal report it.</summary>
	static void Rob() { GameManager.Instance.GetawayStart("Bank", 300, 2); GameManager.Instance.GetawayEnd(true); }

	static TextMesh Text(string name) { return new GameObject(name).AddComponent<TextMesh>(); }

	/// <summary>
	/// With once set, the summary fills its text a single time and later pref changes do not show,
	/// as the last test checks.
	/// </summary>
	static ResetStats Summary(bool once) { var s = Make<ResetStats>(); s.myText = Text("Summary"); s.dontUpdate = once; return s; }

	/// <summary>
	/// Builds a label on an object named after the key, with its own TextMesh for the pref text to
	/// write into; update decides whether it follows later changes to the pref.
	/// </summary>
	static PlayerPrefTextString Pref(string key, PT type, string prefix = "", string suffix = "", bool update = false)
	{
		var p = Make<PlayerPrefTextString>(key);
		p.gameObject.AddComponent<TextMesh>();
		p.playerPref = key; p.myPrefType = type; p.prefix = prefix; p.suffix = suffix; p.doUpdate = update;
		return p;
	}

	static string Shown(Component c) { return c.GetComponent<TextMesh>().text; }

	[Fact]
	public void A_rounds_records_are_saved_and_the_stats_screen_shows_them_on_the_next_run()
	{
		J20_Xp.Start("desert", Spots(2));
		J20_Xp.Round(1200, 20.5f, false);
		Assert.True(File.Exists(Path.Combine(dataDir, "playerInfo.dat")));

		Host.Reset();
		StatsBrowse stats = null; ResetStats summary = null;
		J20_Xp.Start("stats", () => {
			stats = Make<StatsBrowse>(); stats.myTitle = Text("Title"); stats.myText = Text("Stats");
			Button("Browse", 0f, ButtonScriptCS.ButtonType.Null, true, true).gameObject.AddComponent<ButtonDelegate>().stats = stats;
			summary = Summary(false);
		});
		Assert.Equal("TUTORIAL", stats.myTitle.text);
		Host.Step(5);
		Tap(KeyCode.RightArrow);

		Assert.Equal("DEVIL'S PLAINS", stats.myTitle.text);
		string text = stats.myText.text;
		// No bag was robbed, so it is 0 of the 2 spots, and with the map never cleared there is no
		// fastest clear time yet.
		Assert.Contains("Most robberies in one run: 0/2", text);
		Assert.DoesNotContain("Fastest clear time", text);
		Assert.Contains("Longest run: 00:20.50", text);
		Assert.Contains("Biggest paycheck: $1200", text);
		// 1200 over 20.5 seconds is about 58.5, and the expected text keeps only 58.
		Assert.Contains("Best ratio: $58/sec", text);
		// The round ended with false, so it counts as busted rather than escaped.
		Assert.Contains("Busted: 1 times", text);
		Assert.Contains("MONEY: $1200\n", summary.myText.text);
	}

	[Fact]
	public void Robbing_every_spot_clears_the_map_and_the_fastest_clear_and_the_distance_are_kept()
	{
		J20_Xp.Start("desert", Spots(1));
		Rob();
		// The two tracked points are 1500 units apart, which the stats report as 1.5 km.
		GameManager.Instance.TrackPlayer(Vector3.zero);
		GameManager.Instance.TrackPlayer(new Vector3(0f, 0f, 1500f));
		J20_Xp.Round(0, 20.5f, true);
		SceneManager.LoadScene("desert");
		Host.Step();
		Rob();
		// Both runs rob the only spot and so both clear the map: the faster 20.5 s becomes the
		// fastest clear and the slower 30.5 s the longest run.
		J20_Xp.Round(0, 30.5f, true);

		Assert.True(GameManager.Instance.getCompleteStatus("desert"));
		Map map = GameManager.Instance.getMap("desert");
		Assert.Equal(2, map.clearCount);
		string stats = map.Stats();
		Assert.Contains("Most robberies in one run: 1/1", stats);
		Assert.Contains("Fastest clear time: 00:20.50", stats);
		Assert.Contains("Longest run: 00:30.50", stats);
		Assert.Contains("Escaped: 2 times", stats);
		Assert.Contains("Distance travelled: 1.5 km", stats);
		Assert.Contains("Total robberies: 2", stats);
	}

	[Fact]
	public void An_unreadable_save_starts_fresh_and_the_next_round_writes_a_good_one()
	{
		// The save file holds plain text, so loading fails and play starts with an empty stash.
		File.WriteAllText(Path.Combine(dataDir, "playerInfo.dat"), "not a save");
		J20_Xp.Start("desert", Spots(1));
		Assert.Equal(0, GameManager.Instance.getStashMoney());
		J20_Xp.Round(700, 5.5f, false);

		Host.Reset();
		J20_Xp.Start("title");
		Assert.Equal(700, GameManager.Instance.getStashMoney());
		Assert.Equal(700, GameManager.Instance.getMap("desert").moneyRecord);
	}

	[Fact]
	public void Completing_every_story_map_completes_the_game_and_the_title_tells_it_next_time()
	{
		TextMesh news = null;
		GameObject extra = null;
		Action title = () => {
			news = Make<GameCompletedNotifier>().myText = Text("News");
			var e = Make<IsGameCompleted>();
			e.move = true;
			e.moveTarget = new Vector3(0f, -50f, 0f);
			extra = e.gameObject;
		};
		J20_Xp.Start("title", title);
		Assert.Equal("", news.text);
		Assert.False(extra.activeSelf);
		Assert.Equal(-50f, extra.transform.localPosition.y);

		foreach (string level in new[] { "tutorial", "desert", "winter", "coast", "peaks", "dtroit", "vegas" })
		{
			// The flag must stay unset until the seventh map is done, so the loop checks it before
			// each map.
			Assert.False(PlayerPrefs.HasKey("IsGameCompleted"));
			Host.RegisterScene(level, Spots(1));
			SceneManager.LoadScene(level);
			Host.Step();
			Rob();
			J20_Xp.Round(0, 1f, false);
		}
		Assert.Equal(1, PlayerPrefs.GetInt("IsGameCompleted"));

		Host.Reset();
		J20_Xp.Start("title", title);
		Assert.Equal("*NEW*", news.text);
		Assert.True(extra.activeSelf);
		Assert.Equal(0f, extra.transform.localPosition.y);
	}

	[Fact]
	public void Summary_and_pref_texts_show_thousands_and_follow_the_prefs_only_when_told_to()
	{
		PlayerPrefs.SetInt("Cash", 1500);
		PlayerPrefs.SetString("Driver", "Ace");
		ResetStats live = null, once = null;
		PlayerPrefTextString cash = null, best = null, driver = null, xp = null;
		J20_Xp.Start("title", () => {
			live = Summary(false); once = Summary(true);
			cash = Pref("Cash", PT.integer, "$");
			best = Pref("BestTime", PT.floatingPoint, "", " s");
			driver = Pref("Driver", PT.textString);
			xp = Pref("nExperience", PT.integer, "", "", true);
		});
		// Both prefs change after the labels start: the cash label has no update flag and keeps
		// showing 1500 as $1.5k, while the XP label follows nExperience to 12345, shown as
		// 12.345k.
		PlayerPrefs.SetInt("nExperience", 12345);
		PlayerPrefs.SetInt("Cash", 999);
		Host.Step();

		Assert.Equal("$1.5k", Shown(cash));
		// BestTime was never set, so the floating point label shows 0 with its suffix.
		Assert.Equal("0 s", Shown(best));
		Assert.Equal("Ace", Shown(driver));
		Assert.Equal("12.345k", Shown(xp));
		Assert.Contains("MAPS: 2/7\n", live.myText.text);
		Assert.Contains("XP: $12.345k\n", live.myText.text);
		Assert.DoesNotContain("12.345k", once.myText.text);
	}
}
