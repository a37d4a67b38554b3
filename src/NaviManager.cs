/*
 * Keeps one persistent object that menu buttons call for scene navigation, level and challenge
 * selection, and option toggles. Awake keeps the first instance in Instance and destroys later
 * copies. Start hooks scene changes, so the tagged buttons of each newly active scene are gathered
 * into allBs for UnSelectAll and SelectDefaultButton. Level and challenge choices are written to
 * PlayerPrefs under SelectedLevel, CurrentLevel, SelectedChallenge and CurrentChallenge. The
 * int-argument handlers step through a list by suunta and wrap at both ends, and the handlers that
 * reach GameManager.Instance directly need it to exist.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.SceneManagement;

using System.IO;
using System.Text;
using System.Xml.Serialization;
using System.Security.Cryptography;

using DG.Tweening;

public class NaviManager : MonoBehaviour {
	public static NaviManager Instance = null;
	/// <summary>
	/// Order matters: SelectedLevel stores an index into this list, so reordering or inserting
	/// names changes which level a stored index points to.
	/// </summary>
	private string[] levels = {"tutorial","desert","winter","coast","peaks","dtroit","vegas"};
	/// <summary>
	/// Names matched by isChallengeMap and ChallengeSelect; SelectedChallenge stores an index into
	/// this list.
	/// </summary>
	private string[] challenges = {"arena"};
	
	[SerializeField]
	private GameObject[] allButtons;
	/// <summary>
	/// Set by whichever button calls RegisterDefaultButton. Until then it is null and
	/// SelectDefaultButton does nothing.
	/// </summary>
	private ButtonScriptCS defaultBs;
	/// <summary>
	/// Parallel to allButtons: slot i holds that object's ButtonScriptCS, or null when the object
	/// has none.
	/// </summary>
	private ButtonScriptCS[] allBs;
	
	public Dictionary<int, Map> maps;
	/// <summary>
	/// One-based position of the chosen level, set only by the stepping LevelSelect overloads and
	/// read through getLevelIndex. It stays 0 until one of them runs.
	/// </summary>
	private int currLevelIndex = 0;
	private int currChallengeIndex = 0;
	/// <summary>
	/// Starts at 7, matching the seven names in levels. The stepping overloads refresh it from
	/// levels.Length.
	/// </summary>
	private int levelCount = 7;
	private int challengeCount = 1;
	private float menuCamY = 0f;
	
	/// <summary>
	/// The first instance claims Instance. Any later copy, such as one in a scene that is loaded
	/// again, destroys its own GameObject.
	/// </summary>
	void Awake() {
		if (Instance == null)
			Instance = this;

		if (Instance != this)
			Destroy(gameObject);
		
		DontDestroyOnLoad(gameObject);
	}
	public void Start() {
		MyDebug.Log("NaviManager initialize");
		// Every scene switch rescans the scene's buttons, so allBs never holds buttons left over
		// from the previous scene.
		SceneManager.activeSceneChanged += activeSceneChanged;
	}
	private void activeSceneChanged(Scene oldScene, Scene newScene) {
		MyDebug.Log("<color=#FFFF00FF>changed to scene:" + newScene.name + "</color>");
		RegisterSceneButtons();
	}
	
	public void RegisterDefaultButton( ButtonScriptCS dButton ) {
		defaultBs = dButton;
	}
	/// <summary>
	/// Clears every registered button first, so only the default one ends up selected.
	/// </summary>
	public void SelectDefaultButton() {
		if( defaultBs != null ) {
			UnSelectAll( );
			defaultBs.Select( );
		}
    }
	
	public void RegisterSceneButtons() {
		int bCount = 0;
		
		/////////////////////////////////////
		// Buttons
		allButtons = null;
		// Only active objects tagged Button are found. The arrays are rebuilt from scratch on each
		// call.
		allButtons = GameObject.FindGameObjectsWithTag("Button");
		allBs = new ButtonScriptCS[allButtons.Length];
		
		if( allButtons != null ) {
			bCount = bCount + allButtons.Length;
		}
		
		for( int i=0; i < allButtons.Length; i++ ) {
			allBs[i] = allButtons[i].GetComponent<ButtonScriptCS>();
		}
		
		MyDebug.Log("scene has "+bCount+" buttons.");
	}
	
	public void UnSelectAll() {
		// Buttons
		if( allBs == null || allBs.Length < 1 ) {
			RegisterSceneButtons();
		}
		
		for( int i = 0; i < allBs.Length; i++ ) {
			// Button
			if( allBs[i] != null ) {
				allBs[i].UnSelect( );
			}
		}
	}
	
	
	public void Null( ) {
	}
	
	
	public void Retry() {
		MySceneLoader.Reload( );
	}
	
	
	
	public void Quit() {
		if( GameManager.Instance != null ) {
			GameManager.Instance.ExitMap( );
		}
		MySceneLoader.LoadLevel("title");
	}
	
	public void Pause() {
		GameManager.Instance.Pause( );
	}
	public void Save() {
		GameManager.Instance.Save( );
	}
	public void Load() {
		GameManager.Instance.Load( );
	}
	
	/// <summary>
	/// Aborts the running map and restores the regular time scale, so a scene reloaded while time
	/// is slowed or stopped starts at normal speed. Without a GameManager the time scale falls back
	/// to 1.
	/// </summary>
	public void Restart() {
		// Abort or map will fail to start next time!
		if( GameManager.Instance != null ) {
			GameManager.Instance.Abort( );
		}
		Time.timeScale = GameManager.Instance != null ? GameManager.Instance.getRegularTimeScale() : 1f;
		MySceneLoader.Reload( );
	}
	
	
	/// <summary>
	/// Like Restart, but it also calls ExitMap and loads the named scene instead of reloading the
	/// current one.
	/// </summary>
	public void GoTo( string levelname ) {
		
		// Abort or map will fail to start next time!
		if( GameManager.Instance != null ) {
			GameManager.Instance.Abort( );
			GameManager.Instance.ExitMap( );
		}
		
		Time.timeScale = GameManager.Instance != null ? GameManager.Instance.getRegularTimeScale() : 1f;
		MySceneLoader.LoadLevel( levelname );
	}
	
	/// <summary>
	/// An unknown name falls back to stageSelect with index 0. For example, winter stores 2 and
	/// winter, while an unlisted name stores 0 and stageSelect. Unlike the stepping overloads, it
	/// saves PlayerPrefs at once and leaves currLevelIndex untouched.
	/// </summary>
	public void LevelSelect( string spesific ) {
		int levelIndex = 0;
		string levelName = "stageSelect";
		for( int i = 0; i < levels.Length; i++ ) {
			if( levels[i] == spesific ) {
				levelName = spesific;
				levelIndex = i;
			}
		}
		
		PlayerPrefs.SetInt("SelectedLevel", levelIndex);
		PlayerPrefs.SetString("CurrentLevel", levelName);
		PlayerPrefs.Save();
		MyDebug.Log("Setting level to: " + levelName );
	}
	
	/// <summary>
	/// Advances one level and wraps past the end. With SelectedLevel 6 the index becomes 7 and
	/// wraps to 0. A missing key reads as 0, so the first call selects desert.
	/// </summary>
	public void LevelSelect( ) {
		int levelIndex = PlayerPrefs.GetInt("SelectedLevel");
		levelIndex++;
		if( levelIndex >= levels.Length ) {
			levelIndex = 0;
		}
		currLevelIndex = levelIndex + 1;
		levelCount = levels.Length;
		challengeCount = challenges.Length;
		
		PlayerPrefs.SetInt("SelectedLevel", levelIndex);
		PlayerPrefs.SetString("CurrentLevel", levels[levelIndex]);
		MyDebug.Log("LevelSelect: " + PlayerPrefs.GetString("CurrentLevel") + ", " + PlayerPrefs.GetInt("SelectedLevel") );
	}
	
	/// <summary>
	/// Steps by suunta and wraps at either end: from 0 with -1 it lands on 6. A step past either
	/// end is not taken modulo the length. From 2 with +10 it jumps straight to 0.
	/// </summary>
	public void LevelSelect( int suunta ) {
		int levelIndex = PlayerPrefs.GetInt("SelectedLevel");
		levelIndex = levelIndex + suunta;
		if( levelIndex >= levels.Length ) {
			levelIndex = 0;
		} else if( levelIndex < 0 ) {
			levelIndex = levels.Length-1;
		}
		
		currLevelIndex = levelIndex + 1;
		levelCount = levels.Length;
		
		PlayerPrefs.SetInt("SelectedLevel", levelIndex);
		PlayerPrefs.SetString("CurrentLevel", levels[levelIndex]);
	}
	
	/// <summary>
	/// Exact, case-sensitive match against the challenges list.
	/// </summary>
	public bool isChallengeMap( string spesific ) {
		bool chal = false;
		for( int i = 0; i < challenges.Length; i++ ) {
			if( challenges[i] == spesific ) {
				chal = true;
			}
		}
		return chal;
	}
	
	
	/// <summary>
	/// Uses the same stageSelect fallback as LevelSelect(string). It also writes CurrentLevel, so
	/// the level keys hold the challenge name too.
	/// </summary>
	public void ChallengeSelect( string spesific ) {
		int challengeIndex = 0;
		string levelName = "stageSelect";
		for( int i = 0; i < challenges.Length; i++ ) {
			if( challenges[i] == spesific ) {
				levelName = spesific;
				challengeIndex = i;
			}
		}
		
		PlayerPrefs.SetInt("SelectedChallenge", challengeIndex);
		PlayerPrefs.SetString("CurrentChallenge", levelName);
		PlayerPrefs.SetString("CurrentLevel", levelName);		// level is also in currentLevel, so game loads
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Same wraparound as the parameterless LevelSelect, applied to the challenges list and the
	/// challenge keys.
	/// </summary>
	public void ChallengeSelect( ) {
		int challengeIndex = PlayerPrefs.GetInt("SelectedChallenge");
		challengeIndex++;
		if( challengeIndex >= challenges.Length ) {
			challengeIndex = 0;
		}
		currChallengeIndex = challengeIndex + 1;
		challengeCount = challenges.Length;
		
		PlayerPrefs.SetInt("SelectedChallenge", challengeIndex);
		PlayerPrefs.SetString("CurrentChallenge", challenges[challengeIndex]);
		PlayerPrefs.SetString("CurrentLevel", challenges[challengeIndex]);		// level is also in currentLevel, so game loads
	}
	
	/// <summary>
	/// Same stepping as LevelSelect(int), over challenges. With the single arena entry, every
	/// suunta selects index 0.
	/// </summary>
	public void ChallengeSelect( int suunta ) {
		int challengeIndex = PlayerPrefs.GetInt("SelectedChallenge");
		challengeIndex = challengeIndex + suunta;
		if( challengeIndex >= challenges.Length ) {
			challengeIndex = 0;
		} else if( challengeIndex < 0 ) {
			challengeIndex = challenges.Length-1;
		}
		
		currChallengeIndex = challengeIndex + 1;
		challengeCount = challenges.Length;
		
		PlayerPrefs.SetInt("SelectedChallenge", challengeIndex);
		PlayerPrefs.SetString("CurrentChallenge", challenges[challengeIndex]);
		PlayerPrefs.SetString("CurrentLevel", challenges[challengeIndex]);		// level is also in currentLevel, so game loads
	}
	
	
	
	
	public int getLevelIndex( ) {
		return currLevelIndex;
	}
	public int getLevelCount( ) {
		return levelCount;
	}

	

	/// <summary>
	/// suunta is ignored: each call flips the fullscreen flag.
	/// </summary>
	public void Fullscreen( int suunta ) {
		bool fullscreen = GameManager.Instance.getFullscreen( );
		GameManager.Instance.SetFullscreen( !fullscreen );
	}
	
	
	/// <summary>
	/// Gets the current resolution's position from GameManager and steps through Screen.resolutions
	/// by suunta with wraparound. It then applies the new size and keeps the current fullscreen
	/// state.
	/// </summary>
	public void Resolution( int suunta ) {
		int resolutionIndex = GameManager.Instance.getResoIndex( Screen.width, Screen.height );
		Resolution[] allRes = Screen.resolutions;
		resolutionIndex = resolutionIndex + suunta;
		if( resolutionIndex >= allRes.Length ) {
			resolutionIndex = 0;
		} else if( resolutionIndex < 0 ) {
			resolutionIndex = allRes.Length-1;
		}
		
		bool fullscreen = GameManager.Instance.getFullscreen( );
		GameManager.Instance.Reso( allRes[resolutionIndex].width, allRes[resolutionIndex].height, fullscreen );
	}
	
	
	
	public void Antialiasing( int suunta ) {
		MyDebug.Log("antialias setting obselete");
	}
	
	
	public void Shadows( int suunta ) {
		MyDebug.Log("shadow setting obselete");
	}
	
	
	
	/// <summary>
	/// Cycles through the project's quality levels. Passing true also applies expensive changes.
	/// The chosen level is stored under Quality but PlayerPrefs.Save is not called here.
	/// </summary>
	public void Quality( int suunta ) {
		int qLevel = QualitySettings.GetQualityLevel( );
		qLevel = qLevel + suunta;
		if( qLevel < 0 ) {
			qLevel = QualitySettings.names.Length-1;
		} else if( qLevel >= QualitySettings.names.Length ) {
			qLevel = 0;
		}
		
		QualitySettings.SetQualityLevel( qLevel, true );
		PlayerPrefs.SetInt("Quality", qLevel );
	}


	/// <summary>
	/// Flips the stored VideoFX flag, and if a Camera_FX object exists it is told at once through
	/// an Activate message. The toggles below only flip and store their flag.
	/// </summary>
	public void VideoFX( int suunta ) {
		bool videoFX = PlayerPrefsX.GetBool("VideoFX");
		videoFX = !videoFX;
		PlayerPrefsX.SetBool("VideoFX", videoFX);
		if( GameObject.Find("Camera_FX") != null ) {
			GameObject camfx = GameObject.Find("Camera_FX");
			camfx.SendMessage("Activate", videoFX );
		}
		MyDebug.Log("changed VideoFX option to: " + videoFX );
    }
	public void TiltShift( int suunta ) {
		bool tiltShift = PlayerPrefsX.GetBool("TiltShift");
		tiltShift = !tiltShift;
		PlayerPrefsX.SetBool("TiltShift", tiltShift);
		MyDebug.Log("changed TiltShift option to: " + tiltShift );
    }
	public void MotionBlur( int suunta ) {
		bool motionBlur = PlayerPrefsX.GetBool("MotionBlur");
		motionBlur = !motionBlur;
		PlayerPrefsX.SetBool("MotionBlur", motionBlur);
		MyDebug.Log("changed MotionBlur option to: " + motionBlur );
    }
	
    public void Bloom( int suunta ) {
		bool bloom = PlayerPrefsX.GetBool("Bloom");
		bloom = !bloom;
		PlayerPrefsX.SetBool("Bloom", bloom);
		MyDebug.Log("changed Bloom option to: " + bloom );
    }
    public void AmbientOcclusion( int suunta ) {
		bool ao = PlayerPrefsX.GetBool("AmbientOcclusion");
		ao = !ao;
		PlayerPrefsX.SetBool("AmbientOcclusion", ao);
		MyDebug.Log("changed AmbientOcclusion option to: " + ao );
    }
    public void ChromaticAberration( int suunta ) {
		bool chrabbed = PlayerPrefsX.GetBool("ChromaticAberration");
		chrabbed = !chrabbed;
		PlayerPrefsX.SetBool("ChromaticAberration", chrabbed);
		MyDebug.Log("changed ChromaticAberration option to: " + chrabbed );
    }
    public void Noise( int suunta ) {
		bool noisu = PlayerPrefsX.GetBool("Noise");
		noisu = !noisu;
		PlayerPrefsX.SetBool("Noise", noisu);
		MyDebug.Log("changed Noise option to: " + noisu );
    }
    public void Vignette( int suunta ) {
		bool vignetti = PlayerPrefsX.GetBool("Vignette");
		vignetti = !vignetti;
		PlayerPrefsX.SetBool("Vignette", vignetti);
		MyDebug.Log("changed Vignette option to: " + vignetti );
    }
    public void CRTBlur( int suunta ) {
		bool crtb = PlayerPrefsX.GetBool("CRTBlur");
		crtb = !crtb;
		PlayerPrefsX.SetBool("CRTBlur", crtb);
		MyDebug.Log("changed CRTBlur option to: " + crtb );
    }
    public void Weather( int suunta ) {
		bool weatherOn = PlayerPrefsX.GetBool("Weather");
		weatherOn = !weatherOn;
		PlayerPrefsX.SetBool("Weather", weatherOn);
		MyDebug.Log("changed Weather option to: " + weatherOn );
    }
    public void CarLights( int suunta ) {
		bool carLights = PlayerPrefsX.GetBool("CarLights");
		carLights = !carLights;
		PlayerPrefsX.SetBool("CarLights", carLights );
		MyDebug.Log("changed CarLights option to: " + carLights );
    }
    
	
	public void ExitToSystem() {
		Application.Quit( );
	}
	
	
	/// <summary>
	/// The time scale is read before GameManager.Delete runs. Next the managers are cleared, all
	/// PlayerPrefs are wiped and the time scale is restored. Then the save files are removed and
	/// the preload scene is loaded last.
	/// </summary>
	public void Reset() {
		MyDebug.Log("<color=#FF1100>HARD RESET</color>");
		float val = GameManager.Instance.getRegularTimeScale( );
		GameManager.Instance.Delete( );
		ChallengeManager.Instance.Delete( );
		SoundManager.Instance.Delete( );
		UpgradeManager.Instance.Delete( );
        PlayerPrefs.DeleteAll();
        Time.timeScale = val;
		////////////////////////////////////
		// Because of a FFFFFFUUUUUUUUUU~ bug on android, somehow the file isn't deleted,
		// when using reset from options menu
		
		if( File.Exists( Application.persistentDataPath + "/playerInfo.dat" ) ) {
			File.Delete( Application.persistentDataPath + "/playerInfo.dat");
		}
		
		if( File.Exists( Application.persistentDataPath + "/audioInfo.dat" ) ) {
			File.Delete( Application.persistentDataPath + "/audioInfo.dat");
		}
		if( File.Exists( Application.persistentDataPath + "/carInfo.dat" ) ) {
			File.Delete( Application.persistentDataPath + "/carInfo.dat");
		}
		if( File.Exists( Application.persistentDataPath + "/weaponInfo.dat" ) ) {
			File.Delete( Application.persistentDataPath + "/weaponInfo.dat");
		}
		if( File.Exists( Application.persistentDataPath + "/patchInfo.dat" ) ) {
			File.Delete( Application.persistentDataPath + "/patchInfo.dat");
		}
		if( File.Exists( Application.persistentDataPath + "/deckInfo.dat" ) ) {
			File.Delete( Application.persistentDataPath + "/deckInfo.dat");
		}
		if( File.Exists( Application.persistentDataPath + "/challengeInfo.dat" ) ) {
			File.Delete( Application.persistentDataPath + "/challengeInfo.dat");
		}
		
		
		
		MySceneLoader.LoadLevel( "preload" );
	}

	
	/// <summary>
	/// Offers only 30 and 60. A stored value is used only if it lies in 30..60 and equals one of
	/// them. Otherwise the index stays 1, meaning 60; a stored 45 passes the range check but
	/// matches nothing. Example: stored 60 with suunta 1 gives index 2, which wraps to 0, so 30 is
	/// chosen.
	/// </summary>
	public void FPS( int suunta ) {
		int frameIndex = 1;
		int frameRate = 60;
		int[] validFrameRates = { 30, 60 };
		
		if( PlayerPrefs.HasKey("FPS") && PlayerPrefs.GetInt("FPS") >= validFrameRates[0] && PlayerPrefs.GetInt("FPS") <= validFrameRates[1] ) {
			frameRate = PlayerPrefs.GetInt("FPS");
			
			for( int i=0; i < validFrameRates.Length; i++ )  {
				if( validFrameRates[i] == frameRate ) {
					frameIndex = i;
				}
			}
		}
		
		// to circle, if value is zero
		if( suunta == 0 ) { suunta = 1; }
		
		// move in array
		frameIndex = frameIndex + suunta;
		
		// keep in array range
		if( frameIndex < 0 ) {
			frameIndex = validFrameRates.Length-1;
		} else if( frameIndex >= validFrameRates.Length ) {
			frameIndex = 0; 
		}
		
		frameRate = validFrameRates[frameIndex];
		PlayerPrefs.SetInt("FPS", frameRate );
		
		// Applies the new rate immediately as well as storing it.
		Application.targetFrameRate = frameRate;
    }
	
	
	/// <summary>
	/// Shifts the camera distance by 5 units per step of suunta. This method applies no bound of
	/// its own.
	/// </summary>
	public void CameraDist( int suunta ) {
		if( GameManager.Instance == null ) { return; }
		float val = GameManager.Instance.getCameraDist( );
		GameManager.Instance.setCameraDist( GameManager.Instance.getCameraDist( ) + (suunta * 5) );
	}
	public float getMenuCameraY() {
		return menuCamY;
	}
	public void setMenuCameraY(float yHeight) {
		menuCamY = yHeight;
    }
	
	/// <summary>
	/// Three presets are held in parallel arrays. The current angle is found by exact float
	/// equality, and an angle matching none counts as MEDIUM. Example: angle -19 (HIGH) with suunta
	/// 1 gives index 2, LOW, which sets angle 22 and distance 50.
	/// </summary>
	public void CameraAngle( int suunta ) {
		if( GameManager.Instance == null ) { return; }
		string[] camName = { "MEDIUM","HIGH","LOW" };
		float[] camAngle = { 1f, -19f, 22f };
		float[] camDist = { 79f, 85f, 50f };
		
		int camIndex = 0;
		float checkAnle = GameManager.Instance.getCameraAngle( );
		for( int i=0; i < camAngle.Length; i++ ) {
			if( camAngle[i] == checkAnle ) {
				camIndex = i;
			}
		}
		
		camIndex = camIndex + suunta;
		if( camIndex > camAngle.Length-1 ) {
			camIndex = 0;
		} else if( camIndex < 0 ) {
			camIndex = camAngle.Length-1;
		}
		camIndex = Mathf.Clamp( camIndex, 0, camAngle.Length-1 );
		
		PlayerPrefs.SetString("CameraAngleName", camName[camIndex]);
		GameManager.Instance.setCameraAngle( camAngle[camIndex] ); 
		GameManager.Instance.setCameraDist( camDist[camIndex] ); 
    }

}
