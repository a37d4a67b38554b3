/*
 * Checks the challenge menu for the arena: its map choice and record panel, starting a round, how
 * records are kept in challengeInfo.dat and compared, damaged files, and notice lines that clear
 * in real time.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using T = ButtonScriptCS.ButtonType;

public class J26_Challenge : GameTest
{
	static TextMesh Text(string name) { return new GameObject(name).AddComponent<TextMesh>(); }

	static string Shown(string name) { return GameObject.Find(name).GetComponent<TextMesh>().text; }

	/// <summary>The challenge menu: the map choice, the start button and the arena's record panel.</summary>
	static void ChallengeMenu()
	{
		Menu("challenges", () => {
			Button("Choice", 0f, T.ChallengeSelect, true, true);
			Button("Start", -1f, T.ChallengeStart);
			var data = Make<LevelData>();
			data.levelName = "arena";
			data.myTitle = Text("Title");
			data.timeRecord = Text("Time");
			data.scoreRecord = Text("Score");
		});
	}

	[Fact]
	public void The_challenge_menu_shows_the_arena_and_its_records_and_starts_it()
	{
		Host.RegisterScene("loading", () => { });
		ChallengeMenu();
		Assert.Contains(" MAP: Arena ", Shown("Choice"));
		Assert.Equal("ARENA", Shown("Title"));
		// A missing record is shown as a dash.
		Assert.Equal("-", Shown("Time"));
		Assert.Equal("-", Shown("Score"));

		Tap(KeyCode.DownArrow);
		Host.Step(5);
		// Down then Return starts the arena through the loading scene and sets it as the current
		// level.
		Tap(KeyCode.Return);
		Host.Step(2);
		Assert.Equal("loading", Scene());
		Assert.Equal("arena", PlayerPrefs.GetString("CurrentLevel"));
	}

	[Fact]
	public void An_arena_round_that_ends_is_kept_as_the_challenge_record()
	{
		ChallengeMenu();
		Host.RegisterScene("arena", () => { });
		SceneManager.LoadScene("arena");
		Host.Step();
		GameManager.Instance.AlertCops();
		Host.StepSeconds(12.5f);
		GameManager.Instance.GotMoney(300);
		GameManager.Instance.CarCrash();

		SceneManager.LoadScene("challenges");
		Host.Step();
		// The round lasted 12.5 s, shown in minutes and whole seconds as 0:12.
		Assert.Equal("0:12", Shown("Time"));
		Assert.Equal("300", Shown("Score"));
	}

	[Fact]
	public void A_record_kept_in_challengeInfo_is_read_back_and_only_a_better_one_replaces_it()
	{
		ChallengeMenu();
		ChallengeManager.Instance.RoundEnds("arena", 95.5f, 1200);
		ChallengeManager.Instance.RoundEnds("arena", 80f, 1500);

		Host.Reset();
		ChallengeMenu();
		// 95.5 s shows as 1:35; the later 80 s round did not replace it, but its higher score of
		// 1500 did, so time and score are kept apart.
		Assert.Equal("1:35", Shown("Time"));
		Assert.Equal("1500", Shown("Score"));
	}

	[Fact]
	public void A_damaged_challengeInfo_file_is_ignored()
	{
		string file = Path.Combine(dataDir, "challengeInfo.dat");
		// The times array is empty while levels and scores hold one entry each, so the file is
		// ignored like the garbage below.
		File.WriteAllText(file, "{\"levels\":[\"arena\"],\"times\":[],\"scores\":[5]}");
		ChallengeMenu();
		Assert.Equal("-", Shown("Time"));

		Host.Reset();
		File.WriteAllText(file, "garbage");
		ChallengeMenu();
		Assert.Equal("-", Shown("Score"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void A_notice_shows_its_title_and_line_and_clears_in_real_time_even_when_paused()
	{
		ChallengeMenu();
		var cm = ChallengeManager.Instance;
		cm.ilmoitusOtsikko = Text("NoticeTitle");
		cm.ilmoitusTeksti = Text("NoticeLine");
		// Time is stopped, so the notices below clear on real time.
		Time.timeScale = 0f;

		cm.IlmoitusJeeJee("+120", "XP GAINED!");
		Host.StepSeconds(2f);
		Assert.Equal("XP GAINED!", Shown("NoticeTitle"));
		Assert.Equal("+120", Shown("NoticeLine"));
		// Two seconds after Shout its line is showing and the title is empty; a second later the
		// line is gone too.
		cm.Shout("Step on it!");
		Host.StepSeconds(2f);
		Assert.Equal("", Shown("NoticeTitle"));
		Assert.Equal("Step on it!", Shown("NoticeLine"));
		Host.StepSeconds(1f);
		Assert.Equal("", Shown("NoticeLine"));
	}
}
