/*
 * Checks how rounds reach Steam: stats and an achievement after a round, XP read back on the next
 * start, the one XP a shop purchase gives, which boards a test level uploads to and how the board
 * browser moves, and that nothing is sent while the Steam client is off. Stats are read straight
 * from SteamUserStats and compared with the values held before each action.
 */
using System.Globalization;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Steam keeps the user's stats and boards in the save folder, read back when Steam starts (each test
/// has its own folder); these tests compare against what Steam held before.
/// </summary>
public class J23_Steam : GameTest
{
	/// <summary>
	/// The last test switches the Steam client off, so every test sets it back on when done.
	/// </summary>
	public override void Dispose() { base.Dispose(); SteamAPI.ClientRunning = true; }

	/// <summary>
	/// GetStat's success result is ignored; the value is whatever it writes into v.
	/// </summary>
	static int Stat(string name) { int v; SteamUserStats.GetStat(name, out v); return v; }

	static TextMesh Text(string name) { return new GameObject(name).AddComponent<TextMesh>(); }

	/// <summary>The "leaderboards" scene: the board browser and its guide line.</summary>
	static LBBrowse OpenBoards(out LBGuide guide)
	{
		// The browser and guide are made inside the scene setup, so they are caught in locals and
		// the guide is handed back through the out parameter.
		LBBrowse boards = null; LBGuide g = null;
		Host.RegisterScene("leaderboards", () => {
			boards = Make<LBBrowse>();
			boards.myTitle = Text("Title"); boards.mySubtitle = Text("Subtitle"); boards.myText = Text("Board"); boards.myTops = Text("Tops");
			g = Make<LBGuide>(); g.myText = Text("Guide");
		});
		SceneManager.LoadScene("leaderboards");
		Host.Step(3);
		guide = g;
		return boards;
	}

	[Fact]
	public void A_round_is_counted_in_Steam_unlocks_an_achievement_and_its_reward_is_on_the_board()
	{
		PlayerPrefs.SetInt("nExperience", 5);
		J20_Xp.Start("desert");
		int xp = Stat("xp"), escapes = Stat("NumGamesEscaped"), desert = Stat("NumGamesDesert");
		// Before the round, the local XP pref and the Steam stat agree.
		Assert.Equal(xp, PlayerPrefs.GetInt("nExperience"));

		J20_Xp.Round(123456, 10.5f, true);
		Host.Step(30);
		Assert.Equal(escapes + 1, Stat("NumGamesEscaped"));
		Assert.Equal(desert + 1, Stat("NumGamesDesert"));
		// XP grows by the round's 123456 plus another 100, and the local nExperience pref matches
		// the Steam stat.
		Assert.Equal(xp + 123456 + 100, Stat("xp"));
		Assert.Equal(xp + 123456 + 100, PlayerPrefs.GetInt("nExperience"));
		bool bigMoney;
		SteamUserStats.GetAchievement("ACH_BIGMONEY", out bigMoney);
		Assert.True(bigMoney);
		Assert.Equal(1, PlayerPrefs.GetInt("desert_reward_rank"));
		Assert.Equal(1, PlayerPrefs.GetInt("robbery_rank"));

		LBGuide guide;
		LBBrowse boards = OpenBoards(out guide);
		Tap(KeyCode.RightArrow);
		Host.Step(3);
		Assert.Equal("HIGHEST REWARD", boards.myTitle.text);
		Assert.Equal("(DEVIL'S PLAINS)", boards.mySubtitle.text);
		// Rows read rank, PLAYER, two spaces, then the amount.
		Assert.Equal("1. PLAYER  $123456", boards.myText.text);
		Assert.Equal("PRESS UP/DOWN TO TOGGLE BETWEEN TOP SCORES", guide.myText.text);
	}

	[Fact]
	public void The_XP_of_a_round_is_read_back_from_Steam_at_the_next_start()
	{
		J20_Xp.Start("desert");
		J20_Xp.Round(6000, 1f, true);
		Host.Step(30);
		Assert.Equal(6000, PlayerPrefs.GetInt("nExperience"));

		// Another save folder is another user's, and Steam starts there from nothing.
		Host.Reset();
		Host.PersistentDataPath = System.IO.Path.Combine(dataDir, "other");
		J20_Xp.Start("desert");
		Host.Step(30);
		Assert.Equal(0, Stat("xp"));

		Host.Reset();
		Host.PersistentDataPath = dataDir;
		J20_Xp.Start("desert");
		Host.Step(30);
		Assert.Equal(6000, Stat("xp"));
		Assert.Equal(6000, PlayerPrefs.GetInt("nExperience"));
		J20_Xp.Round(6000, 1f, true);
		Host.Step(30);
		// The second round adds to the 6000 read back from Steam, giving 12000.
		Assert.Equal(12000, PlayerPrefs.GetInt("nExperience"));
	}

	[Fact]
	public void Buying_in_the_shop_gives_one_XP_with_a_notice_that_goes_away()
	{
		J20_Xp.Start("desert");
		J20_Xp.Round(6000, 1f, false);
		Host.Step(30);
		int xp = Stat("xp");

		UpgradeManager.Instance.PrepareCarPurchase(1);
		UpgradeManager.Instance.ConfirmPurchase();
		Assert.Equal("XP GAINED!", ChallengeManager.Instance.ilmoitusOtsikko.text);
		Assert.Equal("+1", ChallengeManager.Instance.ilmoitusTeksti.text);
		Host.Step(2);
		// The XP reaches Steam a couple of frames after the purchase.
		Assert.Equal(xp + 1, Stat("xp"));
		Assert.Equal(xp + 1, PlayerPrefs.GetInt("nExperience"));
		Host.StepSeconds(3f);
		Assert.Equal("", ChallengeManager.Instance.ilmoitusOtsikko.text);
	}

	[Fact]
	public void A_test_level_uploads_only_its_chase_time_and_the_browser_finds_it_backwards_and_in_the_top_ten()
	{
		J20_Xp.Start("arena");
		J20_Xp.Round(100, 12.5f, false);
		Host.Step(30);
		Assert.False(PlayerPrefs.HasKey("robbery_rank"));
		Assert.False(PlayerPrefs.HasKey("arena_reward_rank"));

		LBGuide guide;
		LBBrowse boards = OpenBoards(out guide);
		// Going left from the first board wraps to the arena's longest-time board.
		Tap(KeyCode.LeftArrow);
		Host.Step(3);
		Assert.Equal("LONGEST TIME", boards.myTitle.text);
		Assert.Equal("(ARENA)", boards.mySubtitle.text);
		string row = boards.myText.text;
		Assert.StartsWith("1. PLAYER  ", row);
		Assert.EndsWith(" S", row);
		// The prefix "1. PLAYER  " is 11 characters and the suffix " S" is 2, so for "1. PLAYER
		// 12.5 S" the substring is "12.5".
		Assert.True(float.Parse(row.Substring(11, row.Length - 13), CultureInfo.InvariantCulture) >= 12.5f);

		Tap(KeyCode.UpArrow);
		Host.Step(3);
		Assert.Equal("LONGEST TIME <color=#FF6600>(TOP10)</color>", boards.myTitle.text);
		// With a single entry, the top-ten view shows the same row.
		Assert.Equal(row, boards.myText.text);
	}

	[Fact]
	public void Without_the_Steam_client_nothing_reaches_Steam_and_the_boards_say_offline()
	{
		SteamAPI.ClientRunning = false;
		int games = Stat("NumGamesBusted");
		J20_Xp.Start("desert");
		J20_Xp.Round(500, 5.5f, false);
		Host.Step(10);
		// With the client off, the busted count is unchanged.
		Assert.Equal(games, Stat("NumGamesBusted"));

		LBGuide guide;
		LBBrowse boards = OpenBoards(out guide);
		Assert.Equal("LEADERBOARDS OFFLINE", boards.myText.text);
	}
}
