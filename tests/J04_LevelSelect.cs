/*
 * Tests choosing and starting a map. StageSelect boots to title and fills stageSelect with a
 * horizontal map list and a Start button. The tests check which map Start loads through the
 * loading scene, the XP lock and helper text, the tutorial nag and NEW GAME or CONTINUE,
 * LevelLoader buttons, SelectLevel's level sets and records, and the turntable and list camera.
 * Shown gives a component a MeshRenderer and a TextMesh on its own object, which the tests then
 * hand to its myRend or myText fields.
 */
using UnityEngine;
using Xunit;
using T = ButtonScriptCS.ButtonType;
using static J01_StartUp;

public class J04_LevelSelect : GameTest
{
	/// <summary>
	/// This field is set each time stageSelect is built, so after stageSelect loads again it refers
	/// to the new Map button.
	/// </summary>
	ButtonScriptCS map;

	/// <summary>The game from preload to title, whose Play button leads to "stageSelect": the map list and Start.</summary>
	void StageSelect(System.Action more = null)
	{
		Host.RegisterScene("loading", () => { });
		Host.RegisterScene("stageSelect", () => {
			map = Button("Map", 0f, T.LevelSelect, true, true);
			Button("Start", -3f, T.LevelStart).setListHeight = true;
			more?.Invoke();
		});
		Boot();
	}

	/// <summary>
	/// Return followed by three frames, after which the tests read the scene and the stored level.
	/// </summary>
	static void Enter() { Press(KeyCode.Return); Host.Step(3); }

	static T2 Shown<T2>() where T2 : Component
	{
		var go = new GameObject(typeof(T2).Name);
		go.AddComponent<MeshRenderer>();
		go.AddComponent<TextMesh>();
		return go.AddComponent<T2>();
	}

	[Fact]
	public void Play_then_a_map_and_Start_load_that_map_through_loading()
	{
		StageSelect();
		Enter();
		Assert.Equal("stageSelect", Scene());
		// The list opens on the tutorial. One Right moves to Devil's Plains, which Start saves as
		// CurrentLevel desert with SelectedLevel 1.
		Assert.Contains("MAP: Tutorial", map.myText.text);

		Press(KeyCode.RightArrow);
		Assert.Contains("MAP: Devil's Plains", map.myText.text);
		Press(KeyCode.DownArrow);
		Enter();

		Assert.Equal("loading", Scene());
		Assert.Equal("desert", PlayerPrefs.GetString("CurrentLevel"));
		Assert.Equal(1, PlayerPrefs.GetInt("SelectedLevel"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void A_map_short_of_XP_shows_its_lock_and_Start_falls_back_to_desert_until_the_XP_is_there()
	{
		MapLock mapLock = null;
		LevelPurchaseHelperText helper = null;
		StageSelect(() => {
			mapLock = Shown<MapLock>(); mapLock.myRend = mapLock.GetComponent<Renderer>();
			helper = Shown<LevelPurchaseHelperText>(); helper.myText = helper.GetComponent<TextMesh>();
		});
		GameManager.Instance.getMap("tutorial").Completed();
		PlayerPrefs.SetString("CurrentLevel", "coast");
		// With 12000 XP, a stored coast at index 3 is replaced by desert on entering, and the lock
		// stays hidden.
		PlayerPrefs.SetInt("SelectedLevel", 3);
		PlayerPrefs.SetInt("nExperience", 12000);
		Enter();
		Assert.Equal("desert", PlayerPrefs.GetString("CurrentLevel"));
		Assert.False(mapLock.myRend.enabled);

		Press(KeyCode.RightArrow);
		Assert.Contains("MAP: Misty Fields", map.myText.text);
		Assert.True(mapLock.myRend.enabled);
		// The helper shows 12000 of the 20000 XP Misty Fields needs. Start then leaves the game on
		// stageSelect, with CurrentLevel still desert.
		Assert.Equal("<color=#FF9933FF>NEED MORE XP</color>\n12000/20000", helper.myText.text);
		Press(KeyCode.DownArrow);
		Enter();
		Assert.Equal("stageSelect", Scene());
		Assert.Equal("desert", PlayerPrefs.GetString("CurrentLevel"));
		Assert.False(mapLock.myRend.enabled);

		// With 20000 XP, Up returns to the list and Right selects the map that Start loads as
		// winter, with no lock and no helper text.
		PlayerPrefs.SetInt("nExperience", 20000);
		Press(KeyCode.UpArrow);
		Press(KeyCode.RightArrow);
		Assert.False(mapLock.myRend.enabled);
		Assert.Equal("", helper.myText.text);
		Press(KeyCode.DownArrow);
		Enter();
		Assert.Equal("loading", Scene());
		Assert.Equal("winter", PlayerPrefs.GetString("CurrentLevel"));
	}

	[Fact]
	public void Until_the_tutorial_is_done_the_list_starts_at_it_and_other_maps_nag()
	{
		NewGameButton newGame = null;
		TutorialNag nag = null;
		StageSelect(() => {
			newGame = Shown<NewGameButton>(); newGame.myText = newGame.GetComponent<TextMesh>();
			nag = Shown<TutorialNag>(); nag.myText = nag.GetComponent<TextMesh>(); nag.myRend = nag.GetComponent<Renderer>();
		});
		// Until the tutorial is completed, a stored desert is replaced by tutorial, the start text
		// is NEW GAME and the nag stays hidden.
		PlayerPrefs.SetString("CurrentLevel", "desert");
		PlayerPrefs.SetInt("SelectedLevel", 1);
		Enter();
		Assert.Equal("tutorial", PlayerPrefs.GetString("CurrentLevel"));
		Assert.Equal("NEW GAME", newGame.myText.text);
		Assert.False(nag.myRend.enabled);

		// Left from the tutorial reaches Golden Sands, which shows the nag.
		Press(KeyCode.LeftArrow);
		Assert.Contains("MAP: Golden Sands", map.myText.text);
		Assert.Equal("Finish the tutorial first!", nag.myText.text);
		Assert.True(nag.myRend.enabled);

		// Once the tutorial is completed and stageSelect loads again, the text reads CONTINUE,
		// Golden Sands is still shown and the nag text is empty.
		GameManager.Instance.getMap("tutorial").Completed();
		MySceneLoader.LoadLevel("stageSelect");
		Host.Step(3);
		Assert.Equal("CONTINUE", newGame.myText.text);
		Assert.Contains("MAP: Golden Sands", map.myText.text);
		Assert.Equal("", nag.myText.text);
	}

	[Fact]
	public void A_LevelLoader_button_starts_its_own_map_and_an_unknown_name_means_stageSelect()
	{
		Host.RegisterScene("loading", () => { });
		// Boot's GoTo sends preload straight to maps, whose buttons carry map names in
		// goDestination.
		Boot("maps", () => {
			Button("Coast", 0f, T.LevelLoader, true).goDestination = "coast";
			Button("Moon", -1f, T.LevelLoader).goDestination = "moon";
		});
		Enter();
		Assert.Equal("loading", Scene());
		Assert.Equal("coast", PlayerPrefs.GetString("CurrentLevel"));
		Assert.Equal(3, PlayerPrefs.GetInt("SelectedLevel"));

		MySceneLoader.LoadLevel("maps");
		Host.Step(3);
		Press(KeyCode.DownArrow);
		Enter();
		Assert.Equal("loading", Scene());
		// A name that is no map, here moon, stores stageSelect as CurrentLevel and 0 as
		// SelectedLevel.
		Assert.Equal("stageSelect", PlayerPrefs.GetString("CurrentLevel"));
		Assert.Equal(0, PlayerPrefs.GetInt("SelectedLevel"));
	}

	/// <summary>
	/// Builds a level set for SelectLevel: a prefab holding LevelData and three child TextMeshes
	/// named Title, Time and Score.
	/// </summary>
	static GameObject LevelSet(string level)
	{
		var set = Host.Prefab(level);
		var data = set.AddComponent<LevelData>();
		data.levelName = level;
		System.Func<string, TextMesh> text = n => { var t = new GameObject(n).AddComponent<TextMesh>(); t.transform.parent = set.transform; return t; };
		data.myTitle = text("Title"); data.timeRecord = text("Time"); data.scoreRecord = text("Score");
		return set;
	}

	[Fact]
	public void SelectLevel_shows_one_level_set_with_its_records_and_makes_it_the_current_level()
	{
		SelectLevel select = null;
		Host.RegisterScene("levels", () => {
			select = Make<SelectLevel>();
			select.levelGos = new[] { LevelSet("desert"), LevelSet("winter") };
		});
		Boot();
		// Records a desert round of 75 s and 900 points; 75 s shows as 1:15.
		ChallengeManager.Instance.RoundEnds("desert", 75f, 900);
		MySceneLoader.LoadLevel("levels");
		Host.Step(3);
		System.Func<string, string> text = n => GameObject.Find(n).GetComponent<TextMesh>().text;

		Assert.Equal("desert", PlayerPrefs.GetString("CurrentLevel"));
		Assert.Equal("DESERT", text("Title"));
		Assert.Equal("1:15", text("Time"));
		Assert.Equal("900", text("Score"));
		// Right goes to winter, which has no score record (shown as -), and hides the desert set.
		// A second Right wraps back to desert, and Left returns to winter.
		Tap(KeyCode.RightArrow);
		Assert.Equal("winter", PlayerPrefs.GetString("CurrentLevel"));
		Assert.Equal("-", text("Score"));
		Assert.False(select.levelSets[0].activeSelf);
		Tap(KeyCode.RightArrow);
		Assert.Equal("desert", PlayerPrefs.GetString("CurrentLevel"));
		Tap(KeyCode.LeftArrow);
		Assert.Equal("winter", PlayerPrefs.GetString("CurrentLevel"));
	}

	[Fact]
	public void A_new_map_turns_the_turntable_back_and_the_list_camera_follows_focus_down()
	{
		Transform table = null, cam = null;
		StageSelect(() => {
			table = Make<ResetRotationOnLevelSelect>().transform;
			cam = Make<ListCamera>().transform;
		});
		Enter();
		// The turntable is turned 90 degrees, and picking a new map sets its rotation back to
		// identity.
		table.Rotate(0f, 90f, 0f);
		Press(KeyCode.RightArrow);
		Assert.Equal(Quaternion.identity, table.rotation);

		// Focus moves to Start at y -3, and after one frame the list camera sits at that height.
		Press(KeyCode.DownArrow);
		Host.Step();
		Assert.Equal(-3f, cam.position.y);
	}
}
