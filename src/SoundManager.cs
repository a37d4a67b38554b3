/*
 * Plays all game audio from one persistent instance through separate AudioSources: two pools of
 * effect channels, plus override, skid, nitro (sfxSource), speech, music and ambient sources.
 * Short effects take the first idle source in a pool, and the Randomize helpers add a random clip
 * and pitch. Music and ambient ignore the listener volume, so AudioListener.volume acts as the
 * effect level. StopMusic sets a flag that Update turns into a fade. Effect and music levels are
 * saved as JSON in a file, while the ambient level lives in PlayerPrefs.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class SoundManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake by the first instance to wake; later duplicates destroy their own GameObject.
	/// </summary>
	public static SoundManager Instance = null;

	/// <summary>
	/// Pool used by PlaySingle and RandomizeSfx; if left empty, Start replaces it with a one-slot
	/// array holding sfxSource.
	/// </summary>
	public AudioSource[] kanava;
	/// <summary>
	/// Second pool used by PlaySingle1 and RandomizeC1 for the damage sets, with the same
	/// empty-array fallback as kanava.
	/// </summary>
	public AudioSource[] kanava1;

	/// <summary>
	/// Each play resets this source to pitch 1 and volume 1, so SFXChannelsVolume and earlier
	/// random pitches never affect it.
	/// </summary>
	public AudioSource overrideChannel;
	
	public AudioSource skidChannel;
	public AudioSource sfxSource;
	public AudioSource ambientSource;
	public AudioSource musicSource;
	public AudioSource speechSource;
	
	public AudioClip selectSFX;
	public AudioClip activateSFX;
	public AudioClip errorSFX;
	public AudioClip questionSFX;
	public AudioClip robberySFX;
	public AudioClip moneySFX;
	public AudioClip lottery;
	public AudioClip prize;
	public AudioClip slowmoSFX;
	public AudioClip nitroSFX;
	public AudioClip skidSFX;
	public AudioClip repairSFX;
	public AudioClip extraLifeSFX;
	public AudioClip hitgroundSFX;
	public AudioClip damageSFX;
	public AudioClip forcefieldSFX;
	public AudioClip[] damageSet;
	public AudioClip[] bulletDamageSet;
	
	public AudioClip gameoverSFX;
	public AudioClip music;
	public AudioClip[] musicTrack;
	public AudioClip ambientStart;
	public AudioClip ambientCops;
	public AudioClip ambientNoCops;
	
	public AudioClip[] startGetaway;
	public AudioClip[] endGetaway;
	public AudioClip[] duringGetaway;

	/// <summary>
	/// fadeOut is set by StopMusic; Update clears it and sets fadeOutDone once both sources are
	/// quiet. Update fades while either flag is true, so after a fade anything started on music or
	/// ambient is faded again until GameStart clears fadeOutDone.
	/// </summary>
	public bool fadeOut;
	public bool fadeOutDone;
	
	public GameObject bustedMusic;
	
	/// <summary>
	/// Bounds for the random pitch in RandomizeSfx, RandomizeC1 and RandomizeSpeech; the float
	/// Random.Range includes both ends.
	/// </summary>
	public float lowPitchRange = .95f;
	public float highPitchRange = 1.05f;
	/// <summary>
	/// Kept in tenths from 0 to 1 by MusicVolume and saved by Save.
	/// </summary>
	float musicVolume = 0.7F;
	/// <summary>
	/// Integer level from 0 to 10, divided by 10 when applied (6 gives 0.6), and stored under the
	/// PlayerPrefs key AmbientVolume.
	/// </summary>
	int ambientVolume = 6;
	/// <summary>
	/// Also applied as AudioListener.volume; at 0, most effect methods return before playing
	/// anything.
	/// </summary>
	float sfxVolume = 0.8F;
	
	int nSFXVolume = 1;
	int nMusicVolume = 1;
	
	float volStep = 0.1f;
	
	int vol = 10;
	bool mute;

	/// <summary>
	/// Index into musicTrack, chosen at random by ChasePhase and stepped with wraparound by
	/// NextTrack and PreviousTrack.
	/// </summary>
	int chosenTrack;
	
	bool isPaused;

	void Awake ()
	{ 
		if (Instance == null) {
			Instance = this;
		} else if (Instance != this) {
			Destroy (gameObject);
		}
		DontDestroyOnLoad (gameObject);
	}

	public void Start ()
	{
		MyDebug.Log("soundmanager initialize");
		
		// Load runs first so the tenths counters below start from the saved levels (musicVolume
		// 0.7 gives 7).
		Load();
		if(PlayerPrefs.HasKey("AmbientVolume")) {
			ambientVolume = PlayerPrefs.GetInt("AmbientVolume");;
		}
		AudioListener.volume = sfxVolume;
		
		nMusicVolume = (int)Mathf.Round((musicVolume)*10);
		nSFXVolume = (int)Mathf.Round((sfxVolume)*10);

		fadeOut = false;
		fadeOutDone = false;
		
		// The fallback ensures each pool has a slot 0. Pool selection defaults to slot 0, so an
		// empty array would throw there.
		if(kanava.Length < 1) {
			kanava = new AudioSource[1];
			kanava[0] = sfxSource;
		}
		for(int u=0;u<kanava.Length;u++) {
			if(kanava[u].isPlaying) kanava[u].Stop();
		}
		
		if(kanava1.Length < 1) {
			kanava1 = new AudioSource[1];
			kanava1[0] = sfxSource;
		}
		for(int v=0;v<kanava1.Length;v++) {
			if(kanava1[v].isPlaying) kanava1[v].Stop();
		}
		sfxSource.Stop();
		ambientSource.Stop();
	}
	
	public void Update ()
	{
		if (fadeOut || fadeOutDone)
		{
			// Each frame lerps both sources toward 0 by deltaTime*2, keeping about 96.7% per frame
			// at 60 fps. From 0.7 it takes about 57 frames (roughly a second) to drop to 0.1.
			// Fading continues until both sources are at or below 0.1.
			if (ambientSource.volume > 0.1f || musicSource.volume > 0.1f)
			{
				musicSource.volume = Mathf.Lerp(musicSource.volume, 0, Time.deltaTime * 2f);
				ambientSource.volume = Mathf.Lerp(ambientSource.volume, 0, Time.deltaTime * 2f);
			}
			else
			{
				ambientSource.Stop();
				musicSource.Stop();
				fadeOutDone = true;
				fadeOut = false;
			}
		}
	}
	
	public void PauseAudio ()
	{
		if (musicSource.isPlaying) musicSource.Pause();
		if (ambientSource.isPlaying) ambientSource.Pause();
	}
	
	public void UnPauseAudio ()
	{
		musicSource.UnPause();
		ambientSource.UnPause();
	}
	
	public void StopMusic()
	{
		fadeOut = true;
	}
	
	public void PlayAmbient (AudioClip clip)
	{
		// Outside a started game nothing changes, not even the assigned clip.
		if (GameManager.Instance.isGameStarted())
		{
			if (ambientSource.isPlaying)
			{
				ambientSource.Stop();
			}
			ambientSource.clip = clip;
			// Ignoring the listener keeps the effect level from scaling ambient; PlayerPrefs is
			// reread so a level changed since Start applies.
			ambientSource.ignoreListenerVolume = true;
			if(PlayerPrefs.HasKey("AmbientVolume")) {
				ambientVolume = PlayerPrefs.GetInt("AmbientVolume");
			}
			ambientSource.volume = ((float)ambientVolume)/10f;
			ambientSource.Play();
		}
	}
	
	public void PlayMusic (AudioClip clip)
	{
		MyDebug.Log("Music activated.");
		// Volume is not set here, so music keeps the current musicSource.volume, which is near 0.1
		// after a fade until GameStart or MuteAll restore it.
		musicSource.Stop();
		musicSource.clip = clip;
		musicSource.ignoreListenerVolume = true;
		musicSource.Play();
	}
	
	public void PlaySingle (AudioClip clip)
	{
		if(!clip || sfxVolume <= 0) return;
		// Takes the first idle channel; if every channel is busy, mosa stays 0 and slot 0 is cut
		// off and reused. Pitch is not reset, so a pitch left by RandomizeSfx still applies.
		int mosa = 0;
		for(int l=0;l<kanava.Length;l++) {
			if(!kanava[l].isPlaying) {
				mosa = l;
				break;
			}
		}
		kanava[mosa].clip = clip;
		kanava[mosa].Play();
	}
	
	public void CollectedMoney ()
	{
		// Passing the same clip twice makes the random pick irrelevant, so only the pitch varies.
		RandomizeSfx(questionSFX, questionSFX);
	}
	
	public void SomethingGotHit ()
	{
		RandomizeC1(damageSet);		
	}
	
	public void SomethingGotShot ()
	{
		RandomizeC1(bulletDamageSet);
	}
	
	public void RobbedMoney ()
	{
		OverridePlaySingle(robberySFX);
	}
	
	public void OverridePlaySingle (AudioClip clip)
	{
		MyDebug.Log("Override play SFX.");
		if (clip == null)
		{
			return;
		}
		// A new override clip always cuts off the previous one.
		if (overrideChannel.isPlaying) overrideChannel.Stop();
		overrideChannel.clip = clip;
		overrideChannel.pitch = 1;
		overrideChannel.volume = 1;
		overrideChannel.Play();
	}
	
	public void PlaySingle1 (AudioClip clip)
	{
		if(!clip || sfxVolume <= 0) return;
		int mosa = 0;
		for(int l=0;l<kanava1.Length;l++)
		{
			if(!kanava1[l].isPlaying)
			{
				mosa = l;
				break;
			}
		}
		// Only when every channel is busy does this hit a playing source, which is slot 0.
		if (kanava1[mosa].isPlaying) kanava1[mosa].Stop();
		kanava1[mosa].clip = clip;
		kanava1[mosa].Play();
	}
	
	public void RelaxJustSkidding (bool doSkid)
	{
		// Outside an active game, or with effects at 0, the skid loop is stopped whatever doSkid
		// asks.
		if (!GameManager.Instance.isGameStarted() || GameManager.Instance.isGameOver() || sfxVolume <= 0)
		{
			doSkid = false;
			if (skidChannel.isPlaying) skidChannel.Stop();
			return;
		}
		// When the requested state already holds, returning early keeps repeated calls from
		// restarting the clip.
		if (doSkid && skidChannel.isPlaying) return;
		if (!doSkid && !skidChannel.isPlaying) return;
		skidChannel.volume = sfxVolume;
		skidChannel.clip = skidSFX;
		if (doSkid) skidChannel.Play();
			else skidChannel.Stop();
	}
	
	public void SlowMo ()
	{
		OverridePlaySingle(slowmoSFX);
	}
	
	public void GameStart()
	{
		MyDebug.Log("soundmanager resets");
		
		// Reapplies the stored levels, undoing any fade, MuteAll or PitchAll silencing left from
		// the previous round.
		musicSource.volume = musicVolume;
		ambientSource.volume = ((float)ambientVolume)/10f;
		AudioListener.volume = sfxVolume;
		
		nMusicVolume = (int)Mathf.Round((musicVolume)*10);
		nSFXVolume = (int)Mathf.Round((sfxVolume)*10);
		
		fadeOut = false;
		fadeOutDone = false;
		
		for(int l=0;l<kanava.Length;l++)
		{
			if(kanava[l].isPlaying) kanava[l].Stop();
		}
		for(int l=0;l<kanava1.Length;l++)
		{
			if(kanava1[l].isPlaying) kanava1[l].Stop();
		}
		sfxSource.Stop();
		SFXChannelsVolume(1);
		// ambientStart plays on the music source; the ambient clip starts only if GameManager
		// already reports the game as started.
		PlayMusic(ambientStart);
		PlayAmbient(ambientNoCops);
	}
	
	
	public void GameOver ()
	{
		RelaxJustSkidding(false);
		OverridePlaySingle(gameoverSFX);
	}
	
	public void GetawaySpeech (int phase)
	{
		// 0 picks the start set, 1 the during set, and any other value the end set.
		if (phase == 0)
		{
			RandomizeSpeech(startGetaway);
		}
		else if (phase == 1)
		{
			RandomizeSpeech(duringGetaway);
		}
		else
		{
			RandomizeSpeech(endGetaway);
		}
	}
	
	public void RandomizeSpeech(params AudioClip[] clips)
	{
		if (sfxVolume <= 0) return;
		// The int overload excludes clips.Length, so the index stays inside the array.
		int index = UnityEngine.Random.Range (0, clips.Length);
		float randomPitch = UnityEngine.Random.Range (lowPitchRange, highPitchRange);
		
		speechSource.pitch = randomPitch;
		speechSource.clip = clips[index];
		speechSource.Play();
	}
	
	public void ChasePhase()
	{
		chosenTrack = UnityEngine.Random.Range(0,musicTrack.Length);
		PlayMusic(musicTrack[chosenTrack]);
		PlayAmbient(ambientCops);
	}
	
	public void NextTrack()
	{
		chosenTrack += 1;
		// Wraps in both directions: with 3 tracks, Next from 2 gives 0 and Previous from 0 gives
		// 2.
		if (chosenTrack >= musicTrack.Length) chosenTrack = 0;
		PlayMusic(musicTrack[chosenTrack]);
	}
	
	public void PreviousTrack()
	{
		chosenTrack -= 1;
		if (chosenTrack < 0) chosenTrack = musicTrack.Length - 1;
		PlayMusic(musicTrack[chosenTrack]);
	}

	public void GroundHit()
	{
		RandomizeSfx(hitgroundSFX, hitgroundSFX);
	}

	public void RandomizeSfx(params AudioClip[] clips)
	{
		if (sfxVolume <= 0) return;
		
		int index = UnityEngine.Random.Range (0, clips.Length);
		float randomPitch = UnityEngine.Random.Range (lowPitchRange, highPitchRange);
		int mosa = 0;
		// Same pool choice as PlaySingle, but the random pitch stays on the channel after the clip
		// ends.
		for(int l=0;l<kanava.Length;l++) {
			if(!kanava[l].isPlaying) {
				mosa = l;
				break;
			}
		}
		kanava[mosa].pitch = randomPitch;
		kanava[mosa].clip = clips [index];
		kanava[mosa].Play();
	}
	
	void RandomizeC1(params AudioClip[] clips)
	{
		// Null or empty sets are ignored, so an unassigned damage set plays nothing.
		if (clips == null || clips.Length < 1 || sfxVolume <= 0) return;
		
		int index = UnityEngine.Random.Range (0, clips.Length);
		float randomPitch = UnityEngine.Random.Range (lowPitchRange, highPitchRange);
		int mosa = 0;
		for(int l=0;l<kanava1.Length;l++)
		{
			if(!kanava1[l].isPlaying)
			{
				mosa = l;
				break;
			}
		}
		if (kanava1[mosa].isPlaying) kanava1[mosa].Stop();
		kanava1[mosa].pitch = randomPitch;
		kanava1[mosa].clip = clips [index];
		kanava1[mosa].Play();
	}
	
	
	public float getMusicVol()
	{
		return musicVolume;
	}
	
	public void MusicVolume(int suunta)
	{
		// Any positive or negative argument moves by exactly one tenth.
		if(suunta > 0) suunta = 1;
		else if(suunta < 0) suunta = -1;
		
		nMusicVolume = (int)Mathf.Round((musicVolume)*10);
		nMusicVolume += suunta;
		
		
		// Levels wrap rather than clamp: stepping up from 10 gives 0 (silent), and stepping down
		// from 0 gives 10.
		if (nMusicVolume > 10) {
			nMusicVolume = 0;
			mute = true;
		} else if (nMusicVolume < 0) {
			nMusicVolume = 10;
			mute = false;
		} else {
			mute = false;
		}
		
		musicVolume = ((float)nMusicVolume)/10f;
		musicSource.volume = musicVolume;
		Save();
	}
	
	public void AmbientVolume(int suunta)
	{
		if(suunta > 0) suunta = 1;
		else if(suunta < 0) suunta = -1;
		
		// Uses the same wraparound; wrapping to 0 also stops the ambient source.
		ambientVolume += (suunta);
		if (ambientVolume > 10) {
			ambientVolume = 0;
			if (ambientSource.isPlaying) ambientSource.Stop();
		} else if (ambientVolume < 0) {
			ambientVolume = 10;
		} 
		
		PlayerPrefs.SetInt("AmbientVolume", ambientVolume);
		// Raising the level back above 0 restarts ambient, choosing the cops clip while a chase is
		// on.
		if(GameManager.Instance.isGameStarted() && ambientVolume > 0 && !ambientSource.isPlaying) {
			if(GameManager.Instance.getChaseStatus())
				PlayAmbient(ambientCops);
			else 
				PlayAmbient(ambientNoCops);
		}
		
		// Converts the integer level to source volume, e.g. 7 becomes 0.7.
		float ambMem = 0f;
		ambMem += ambientVolume;
		ambMem *= 0.1f;
		ambientSource.volume = ambMem;
		
		// Save stores only effects and music, so the ambient level persists through PlayerPrefs
		// alone.
		Save();
	}	
	
	public void ForcefieldHit()
	{
		RandomizeSfx(forcefieldSFX, forcefieldSFX);
	}
	
	public void MenuSelection()
	{
		RandomizeSfx(selectSFX, selectSFX);
	}
	
	public void MenuActivate()
	{
		RandomizeSfx(activateSFX, activateSFX);
	}
	
	public void UseNitro()
	{
		if (sfxSource.isPlaying)
		{
			return;
		}
		else
		{
			sfxSource.clip = nitroSFX;
			sfxSource.Play();
		}
	}
	
	public void TakePhoto()
	{
		PlaySingle(questionSFX);
	}
	
	public void MenuError()
	{
		PlaySingle(errorSFX);
	}
	
	public void MenuQuestion()
	{
		PlaySingle(questionSFX);
	}
	
	public void SFXVolume(int suunta)
	{
		if(suunta > 0) suunta = 1;
		else if(suunta < 0) suunta = -1;
		
		// The final level comes from the rounded tenths counter at the end: 0.8 stepped up gives
		// 9, then 0.9. Stepping up from 1.0 gives 11, which wraps to 0, and stepping down from 0
		// gives 10.
		nSFXVolume = (int)Mathf.Round((sfxVolume)*10);
		nSFXVolume += suunta;
		
		sfxVolume += (suunta*volStep);
		
		if (sfxVolume > 1f) {
			sfxVolume = 0;
		} else if (sfxVolume < 0f) {
			sfxVolume = 1f;
		} 
		
		if (nSFXVolume > 10) {
			nSFXVolume = 0;
		} else if (nSFXVolume < 0) {
			nSFXVolume = 10;
		} 
		
		sfxVolume = ((float)nSFXVolume)/10f;
		sfxSource.volume = sfxVolume;
		// The listener volume carries the effect level, since music and ambient ignore it.
		AudioListener.volume = sfxVolume;
		
		Save();
		MyDebug.Log("SFX Vol: " + sfxVolume);
	}
	
	public string strMusicVolume()
	{
		// Converts to a rounded percentage, e.g. 0.7 becomes 7 and then "70%"; a level of 0 reads
		// "OFF".
		int mem = (int)Mathf.Round((musicVolume)*10);
		mem *= 10;
		string answer;
		if (mem > 0)
		{
			answer = mem.ToString() + "%";
		}
		else
		{
			answer = "OFF";
		}
		return answer;
	}
	
	public string strSFXVolume()
	{
		string answer;
		int mem = (int)Mathf.Round((sfxVolume)*10);
		mem *= 10;
		if (mem > 0)
		{
			answer = mem.ToString() + "%";
		}
		else
		{
			answer = "OFF";
		}
		return answer;
	}
	
	public string strAmbientVolume()
	{
		string answer;
		if (ambientVolume > 0)
		{
			int ambimem = (ambientVolume*10);
			answer = ambimem.ToString() + "%";
		}
		else
		{
			answer = "OFF";
		}
		return answer;
	}
	
	public int getSFXVolume() {
		// Scales the 0 to 1 level to an integer percentage by truncation.
		return (int)(sfxVolume*100);
	}
	
	public int getMusicVolume() {
		return (int)(musicVolume*100);
	}
	
	public int getAmbientVolume()
	{
		return ambientVolume*10;
	}
	
	public void PlayBustedMusic()
	{
		if (bustedMusic)
		{
			// Spawns a copy of the prefab, whose own audio plays apart from these sources.
			Instantiate(bustedMusic);
		}
	}
	
	public void PitchAll (float pitching)
	{
		musicSource.pitch = pitching;
		ambientSource.pitch = pitching;
		// Any pitch below 1 silences sfxSource and both pools; 1 or above restores them to full.
		// Override, skid and speech sources are untouched.
		if (pitching < 1f)
		{
			SFXChannelsVolume(0f);
		}
		else
		{
			SFXChannelsVolume(1);
		}
	}
	
	public void SFXChannelsVolume(float vola)
	{
		sfxSource.volume = vola;
		// Sets the source volumes only; the listener volume still scales them.
		if (kanava.Length > 0)
		{	
			for(int i = 0; i < kanava.Length; i++)
			{
				kanava[i].volume = vola;
			}
		}
		if (kanava1.Length > 0)
		{	
			for(int i = 0; i < kanava1.Length; i++)
			{
				kanava1[i].volume = vola;
			}
		}
	}
	
	public void MuteAll(bool suunta)
	{
		if (suunta)
		{
			// Only source and listener volumes change, not the stored levels, so unmuting restores
			// the previous settings.
			ambientSource.volume = 0;
			musicSource.volume = 0;
			AudioListener.volume = 0;	
		}
		else
		{
			ambientSource.volume = ((float)ambientVolume)/10f;
			musicSource.volume = musicVolume;
			AudioListener.volume = sfxVolume;
		}
		
	}
	
	
	public void Save()
	{
		// The file is overwritten on each call and holds only the effect and music levels.
		AudioData data = new AudioData();		
		
		data.sfxVolume = sfxVolume;
		data.musicVolume = musicVolume;
		
		File.WriteAllText(Application.persistentDataPath + "/audioInfo.dat", JsonUtility.ToJson(data));
	}
	
	public void Load()
	{
		if(File.Exists(Application.persistentDataPath + "/audioInfo.dat"))
		{
			AudioData data = null;
			try
			{
				// JsonUtility throws ArgumentException on malformed JSON, in which case the
				// current levels are kept.
				data = JsonUtility.FromJson<AudioData>(File.ReadAllText(Application.persistentDataPath + "/audioInfo.dat"));
			}
			catch (ArgumentException)
			{
				data = null;
			}

			if (data != null)
			{
				sfxVolume = data.sfxVolume;
				musicVolume = data.musicVolume;
			}
		}
		// Applies the levels to the sources whether or not a file was read.
		sfxSource.volume = sfxVolume;
		AudioListener.volume = sfxVolume;
		ambientSource.volume = ((float)ambientVolume)/10f;
		musicSource.volume = musicVolume;
		
	}
	
	public void Delete()
	{
		// Only the file is removed; the in-memory levels stay until the next change or restart.
		if(File.Exists(Application.persistentDataPath + "/audioInfo.dat"))
		{
			File.Delete(Application.persistentDataPath + "/audioInfo.dat");
		}
	}
	
	void OnApplicationFocus( bool hasFocus )
	{
		isPaused = !hasFocus;
	}
	
	void OnApplicationPause( bool pauseStatus )
	{
		isPaused = pauseStatus;
	}
	
}
/// <summary>
/// Shape of the JSON written by Save and read by Load.
/// </summary>
[Serializable]
class AudioData
{
	public float sfxVolume = 1f;
	public float musicVolume = 1f;
}
