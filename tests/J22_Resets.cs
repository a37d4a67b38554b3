/*
 * Checks the three ways progress is wiped: the hardReset scene reached by Backspace, the Reset
 * button in settings, and ResetStats, which only resets the garage. Play puts progress into every
 * manager and onto disk, and AssertWiped checks that all of it is gone afterwards.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using T = ButtonScriptCS.ButtonType;
using static J01_StartUp;

public class J22_Resets : GameTest
{
	/// <summary>Progress in every manager and its save file.</summary>
	void Play()
	{
		PlayerPrefs.SetInt("nExperience", 50000);
		GameManager.Instance.getMap("tutorial").Completed();
		GameManager.Instance.Save();
		UpgradeManager.Instance.Paint(1);
		SoundManager.Instance.Save();
		ChallengeManager.Instance.RoundEnds("arena", 75f, 900);
		// One save file for each manager touched above, seven in all; AssertWiped expects none
		// left.
		Assert.Equal(7, Directory.GetFiles(dataDir, "*.dat").Length);
	}

	void AssertWiped(string scene)
	{
		Assert.Equal(scene, Scene());
		Assert.Empty(Directory.GetFiles(dataDir, "*.dat"));
		Assert.Equal(0, PlayerPrefs.GetInt("nExperience"));
		Assert.Equal("tutorial", PlayerPrefs.GetString("CurrentLevel"));
		Assert.False(GameManager.Instance.isTutorialDone());
		Assert.Equal(0, UpgradeManager.Instance.getCurrentVehiclePaint());
		Assert.Equal("-", ChallengeManager.Instance.TimeRecord("arena"));
		// The wipe must not leave an old GameManager beside the new one.
		Assert.Single(Object.FindObjectsOfType<GameManager>());
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void The_hardReset_scene_wipes_progress_and_files_and_preload_makes_new_managers()
	{
		Boot();
		Play();
		var gm = GameManager.Instance;
		var um = UpgradeManager.Instance;
		var nm = NaviManager.Instance;
		var cm = ChallengeManager.Instance;
		Tap(KeyCode.Backspace);
		Host.Step(10);

		// Destroyed Unity objects test as false, so this proves every old manager was destroyed
		// and new ones were made.
		Assert.False(gm || um || nm || cm);
		Assert.True(GameManager.Instance && UpgradeManager.Instance && NaviManager.Instance && ChallengeManager.Instance);
		AssertWiped("title");
	}

	[Fact]
	public void The_Reset_button_wipes_progress_and_files_and_starts_again_at_preload()
	{
		string seen = "";
		Boot("settings", () => Button("Reset", 0f, T.Reset, true));
		Play();
		SceneManager.activeSceneChanged += (a, b) => seen += b.name + ";";
		Press(KeyCode.Return);
		Host.Step(10);

		// Reset passes through preload before coming back to the scene it started in.
		Assert.Equal("blankLoader;preload;blankLoader;settings;", seen);
		AssertWiped("settings");
	}

	[Fact]
	public void ResetStats_puts_the_garage_back_to_the_start_and_keeps_the_XP()
	{
		Boot("settings", () => Button("ResetStats", 0f, T.ResetStats, true));
		PlayerPrefs.SetInt("nExperience", 50000);
		UpgradeManager.Instance.Paint(1);
		UpgradeManager.Instance.EquipWeapon(0, 2);
		// The car file is deleted first so the assertion below shows ResetStats writes it again.
		File.Delete(Path.Combine(dataDir, "carInfo.dat"));
		Press(KeyCode.Return);

		Assert.Equal(0, UpgradeManager.Instance.getCurrentVehiclePaint());
		Assert.Equal(0, UpgradeManager.Instance.getCurrentWeapon());
		Assert.True(File.Exists(Path.Combine(dataDir, "carInfo.dat")));
		Assert.Equal(50000, PlayerPrefs.GetInt("nExperience"));
		Assert.Equal("settings", Scene());
	}

	[Fact]
	public void A_scene_with_TutorialCompletedCheck_turns_the_tutorial_back_on()
	{
		GameObject check = null;
		PlayerPrefsX.SetBool("tutorialDisabled", true);
		Boot("settings", () => check = Make<TutorialCompletedCheck>().gameObject);
		Assert.False(PlayerPrefsX.GetBool("tutorialDisabled"));
		// TutorialCompletedCheck clears the disabled flag and switches its own object off.
		Assert.False(check.activeSelf);
	}
}
