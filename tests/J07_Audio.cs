using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using T = ButtonScriptCS.ButtonType;

public class J07_Audio : GameTest
{
	/// <summary>
	/// Mono at 1000 samples a second, so seconds × 1000 samples.
	/// </summary>
	static AudioClip Clip(string name, float seconds = 1f) { return AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false); }

	/// <summary>The preload SoundManager's menu sounds and ambience clips filled in.</summary>
	static void Sound()
	{
		// The SoundManager comes from preload, so its fields are filled rather than a new one
		// made.
		var sm = Object.FindObjectOfType<SoundManager>();
		sm.selectSFX = sm.activateSFX = sm.errorSFX = Clip("beep");
		// Sixty-second clips keep the ambience playing through a test.
		sm.ambientStart = Clip("start", 60f);
		sm.ambientNoCops = Clip("calm", 60f);
		sm.ambientCops = Clip("sirens", 60f);
	}

	static void AudioMenu(System.Action more = null)
	{
		Menu("settings", () => {
			Sound();
			Button("SFX", 0f, T.SFXVolume, true);
			Button("Music", -1f, T.MusicVolume);
			Button("Ambient", -2f, T.AmbientVolume);
			more?.Invoke();
		});
	}

	static string Label(string name) { return GameObject.Find(name).GetComponent<TextMesh>().text; }

	[Fact]
	public void Volume_buttons_step_the_volumes_and_the_next_run_restores_them()
	{
		AudioMenu();
		Host.Step(5);
		Tap(KeyCode.Return);
		Tap(KeyCode.DownArrow);
		Host.Step(5);
		Tap(KeyCode.Return);
		Tap(KeyCode.DownArrow);
		Host.Step(5);
		Tap(KeyCode.Return);
		// Each Return raises a volume by ten points from its default: SFX 80, music 70, ambient
		// 60.
		Assert.Equal("SFX: 90%", Label("SFX"));
		Assert.Equal("MUSIC: 80%", Label("Music"));
		Assert.Equal("AMBIENT: 70%", Label("Ambient"));
		Assert.Equal(0.8f, SoundManager.Instance.musicSource.volume, 3);
		// The volumes are saved as JSON in audioInfo.dat.
		Assert.Contains("\"musicVolume\":0.8", File.ReadAllText(Path.Combine(dataDir, "audioInfo.dat")));

		Host.Reset();
		AudioMenu();
		Assert.Equal("SFX: 90%", Label("SFX"));
		Assert.Equal("MUSIC: 80%", Label("Music"));
		Assert.Equal("AMBIENT: 70%", Label("Ambient"));
		// The SFX volume drives the listener volume: 90% is 0.9.
		Assert.Equal(0.9f, AudioListener.volume, 3);
	}

	[Fact]
	public void Volumes_wrap_past_the_ends_and_SFX_off_plays_no_menu_sounds()
	{
		AudioMenu();
		var sm = SoundManager.Instance;
		// From 70%, three steps reach 100% and the fourth wraps to OFF. Going down from OFF wraps
		// back to 100%.
		for (int i = 0; i < 4; i++) sm.MusicVolume(1);
		Assert.Equal("OFF", sm.strMusicVolume());
		Assert.Equal(0f, sm.musicSource.volume);
		sm.MusicVolume(-1);
		Assert.Equal("100%", sm.strMusicVolume());

		// Eight steps down from 80% reach 0, shown as OFF.
		for (int i = 0; i < 8; i++) sm.SFXVolume(-1);
		Assert.Equal("OFF", sm.strSFXVolume());
		Assert.Equal(0f, AudioListener.volume);
		sm.MenuError();
		// With SFX off, no menu sound plays on either channel.
		Assert.False(sm.kanava[0].isPlaying || sm.kanava[1].isPlaying);
		sm.SFXVolume(-1);
		Assert.Equal("100%", sm.strSFXVolume());
	}

	[Fact]
	public void Ambience_plays_in_a_round_stops_at_off_and_restarts_when_turned_up()
	{
		AudioMenu();
		var sm = SoundManager.Instance;
		// Outside a level, GameStart does not start the ambience.
		sm.GameStart();
		Assert.False(sm.ambientSource.isPlaying);

		Host.RegisterScene("desert", () => { });
		SceneManager.LoadScene("desert");
		Host.Step();
		sm.GameStart();
		Assert.True(sm.ambientSource.isPlaying);
		Assert.Same(sm.ambientNoCops, sm.ambientSource.clip);
		// Ambience in a level starts at the 60% default.
		Assert.Equal(0.6f, sm.ambientSource.volume, 3);

		// Four steps reach 100% and the fifth wraps to OFF, which stops the source and stores 0.
		for (int i = 0; i < 5; i++) sm.AmbientVolume(1);
		Assert.False(sm.ambientSource.isPlaying);
		Assert.Equal(0, PlayerPrefs.GetInt("AmbientVolume"));
		// Stepping up from OFF restarts the ambience at 10%.
		sm.AmbientVolume(1);
		Assert.True(sm.ambientSource.isPlaying);
		Assert.Equal("10%", sm.strAmbientVolume());
		Assert.Equal(0.1f, sm.ambientSource.volume, 3);
	}

	[Fact]
	public void A_round_plays_its_music_takes_a_track_for_the_chase_pauses_slows_and_fades_out_at_the_end()
	{
		var pc = J09_Driving.Round();
		var sm = SoundManager.Instance;
		Assert.True(sm.musicSource.isPlaying);
		Assert.Same(sm.ambientStart, sm.musicSource.clip);
		Assert.Same(sm.ambientNoCops, sm.ambientSource.clip);

		GameManager.Instance.AlertCops();
		// A chase switches the music to one of the tracks and the ambience to sirens.
		Assert.Contains(sm.musicSource.clip, sm.musicTrack);
		Assert.Same(sm.ambientCops, sm.ambientSource.clip);
		GameManager.Instance.Pause();
		Assert.False(sm.musicSource.isPlaying);
		Host.Step();
		GameManager.Instance.Pause();
		Assert.True(sm.musicSource.isPlaying);
		GameManager.Instance.BulletTime(1f);
		// Bullet time lowers the music pitch to 0.35 for its duration, here 1 s.
		Assert.Equal(0.35f, sm.musicSource.pitch);
		Host.StepSeconds(1.1f);
		Assert.Equal(1f, sm.musicSource.pitch);

		// 100 damage ends the round. The game over sound plays on the override channel, and
		// everything is silent within 2 s.
		pc.hp.GotHit(100);
		Host.Step();
		Assert.Same(sm.gameoverSFX, sm.overrideChannel.clip);
		Assert.True(sm.musicSource.isPlaying);
		Host.StepSeconds(2f);
		Assert.False(sm.musicSource.isPlaying || sm.ambientSource.isPlaying);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void T_in_a_round_plays_the_next_music_track()
	{
		J09_Driving.Round();
		var sm = SoundManager.Instance;
		GameManager.Instance.AlertCops();
		int track = System.Array.IndexOf(sm.musicTrack, sm.musicSource.clip);
		Tap(KeyCode.T);
		// T moves to the next track and wraps after the last.
		Assert.Same(sm.musicTrack[(track + 1) % sm.musicTrack.Length], sm.musicSource.clip);
	}

	[Fact]
	public void A_damaged_audioInfo_file_leaves_the_default_volumes()
	{
		// An unreadable file leaves the defaults, 80% and 70%, and throws nothing.
		File.WriteAllText(Path.Combine(dataDir, "audioInfo.dat"), "{not json");
		AudioMenu();
		Assert.Equal("SFX: 80%", Label("SFX"));
		Assert.Equal("MUSIC: 70%", Label("Music"));
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void Menu_music_follows_the_music_and_ambient_volumes()
	{
		MenuMusicVolume menu = null;
		AudioMenu(() => {
			menu = Make<MenuMusicVolume>();
			menu.myAudio = menu.gameObject.AddComponent<AudioSource>();
			menu.mySecondaryAudio = menu.gameObject.AddComponent<AudioSource>();
		});
		SoundManager.Instance.MusicVolume(1);
		SoundManager.Instance.AmbientVolume(-1);
		Host.Step();
		// Music at 80% drives the main source. Ambient, down from 60% to 50%, drives the secondary
		// one.
		Assert.Equal(0.8f, menu.myAudio.volume, 3);
		Assert.Equal(0.5f, menu.mySecondaryAudio.volume, 3);
		// The main source ignores the listener, so the SFX volume does not scale it.
		Assert.True(menu.myAudio.ignoreListenerVolume);
	}

	[Fact]
	public void MyAudioSource_plays_through_the_SoundManager_channel_it_names()
	{
		AudioMenu();
		var sm = SoundManager.Instance;
		var clip = Clip("door");
		var over = Make<MyAudioSource>();
		// Inactive while the fields are set, so playback on enable sees them.
		over.gameObject.SetActive(false);
		over.audioClip = clip;
		over.overrideChannel = true;
		over.gameObject.SetActive(true);
		Assert.Same(clip, sm.overrideChannel.clip);
		Assert.True(sm.overrideChannel.isPlaying);

		var own = Make<MyAudioSource>();
		own.gameObject.SetActive(false);
		own.ignoreSoundManager = true;
		own.myAudio = own.gameObject.AddComponent<AudioSource>();
		own.myAudio.playOnAwake = false;
		own.myAudio.clip = clip;
		own.gameObject.SetActive(true);
		Assert.True(own.myAudio.isPlaying);
		// With ignoreSoundManager set, it plays on its own source and not on a SoundManager
		// channel.
		Assert.False(sm.kanava[0].isPlaying);
	}

	[Fact]
	public void A_train_warning_sounds_for_trains_only_and_at_most_every_ten_seconds()
	{
		Host.RegisterScene("desert", () => {
			var warn = Make<TrainWarningAudio>("Warning");
			warn.gameObject.AddComponent<BoxCollider>().isTrigger = true;
			warn.myAudio = warn.gameObject.AddComponent<AudioSource>();
			warn.myAudio.playOnAwake = false;
			warn.myAudio.clip = Clip("bell", 2f);
		});
		SceneManager.LoadScene("desert");
		var audio = Object.FindObjectOfType<TrainWarningAudio>().myAudio;
		var car = new GameObject("Car");
		car.AddComponent<BoxCollider>();
		car.AddComponent<Rigidbody>().isKinematic = true;
		car.transform.position = new Vector3(50f, 0f, 0f);
		// The copy is made at x 50, away from the trigger at the origin.
		var train = Object.Instantiate(car);
		// Layer 21 marks the train. The car stays on the default layer and never sets off the
		// bell.
		train.layer = 21;

		car.transform.position = Vector3.zero;
		Host.Step(2);
		Assert.False(audio.isPlaying);

		train.transform.position = Vector3.zero;
		Host.Step(2);
		Assert.True(audio.isPlaying);
		train.transform.position = new Vector3(50f, 0f, 0f);
		// The second entry comes about 3 s after the first, within ten seconds, so it stays
		// silent.
		Host.StepSeconds(3f);
		train.transform.position = Vector3.zero;
		Host.Step(2);
		Assert.False(audio.isPlaying);

		train.transform.position = new Vector3(50f, 0f, 0f);
		// Another 8 s puts the third entry about 11 s after the first, so the bell sounds again.
		Host.StepSeconds(8f);
		train.transform.position = Vector3.zero;
		Host.Step(2);
		Assert.True(audio.isPlaying);
	}
}
