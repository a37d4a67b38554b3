/*
 * Sets menu and HUD visibility every frame from GameManager's phase and flags. The HUD shows only
 * during Playing or Preparing, when not hidden and when the tutorial is not paused. The VHS
 * background shows during GameOver, Won or pause. The first game-over panel shows during the end
 * animations, and the second once Won or GameOver is reached. In the tutorial level the matching
 * win or lose button is set up once, and an unlock alert is shown once when the next level
 * unlocks. It also requests pause from Escape, Start, or Cancel while paused, and shows the
 * warning and prohibition signs.
 */
using UnityEngine;

public class GUIManagerCS : MonoBehaviour
{
    public GameObject gameOverPhaseOne;
    public GameObject gameOverPhaseTwo;
    
    public GameObject hud;
    
    public GameObject pauseMenu;

    public GameObject VHSBg;

    public GameObject tutorialWinButton;
    public GameObject tutorialLoseButton;
    bool tutorialExceptionDone;
    
    bool notificationDone;
    public GameObject unlockAlert;
    
    public GameObject steamStuff;

    public GameObject varoitusmerkki;
    public GameObject kieltomerkki;

    Camera myCam;
    
    void Start()
    {
    	// The camera on this object is turned off while photo mode is active, which hides this
    	// whole UI.
    	myCam = GetComponent<Camera>();
	    notificationDone = false;
	    if (unlockAlert != null)unlockAlert.SetActive(false);
	    
	    tutorialExceptionDone = false;
        gameOverPhaseOne.SetActive(false);
        gameOverPhaseTwo.SetActive(false);
        
        varoitusmerkki.SetActive(false);
        kieltomerkki.SetActive(false);
        
        pauseMenu.SetActive(false);
        VHSBg.SetActive(false);
        
        // Start reads GameManager.Instance without a null check, so the manager must exist before
        // this runs.
        Time.timeScale = GameManager.Instance.getCurrentTimeScale();
    }

    bool hiddenHUD;
    
    void Update()
    {
    	// Without both singletons, nothing below runs, so every panel keeps its last state.
    	if (GameManager.Instance == null || GamepadManager.Instance == null)return;
    	
    	if(myCam && GameManager.Instance != null)myCam.enabled = !GameManager.Instance.isPhotoMode();
    	
        if (Tutoriaali.Instance != null && Tutoriaali.Instance.getPauseStatus())
        {
	        hud.SetActive(false);
        }
        else
        {
        	if (GameManager.Instance.currentPhase == GameManager.GamePhase.Playing ||
		        GameManager.Instance.currentPhase == GameManager.GamePhase.Preparing)
	        {
		        if(!hiddenHUD)
		        {
			        hud.SetActive(true);
			        
		        }
		        else
		        {
			        hud.SetActive(false);
		        }
	        }
	        else
	        {
		        hud.SetActive(false);
	        }
        }

        if (GameManager.Instance.currentPhase == GameManager.GamePhase.GameOver || GameManager.Instance.currentPhase == GameManager.GamePhase.Won || GameManager.Instance.isPaused)
        {
	        VHSBg.SetActive(true);
        }
        else
        {
	        VHSBg.SetActive(false);
        }

        if (GameManager.Instance.currentPhase == GameManager.GamePhase.GameOverAnim || GameManager.Instance.currentPhase == GameManager.GamePhase.WonAnim)
        {
	        gameOverPhaseOne.SetActive(true);
        }
        else
        {
	        gameOverPhaseOne.SetActive(false);
        }

        if (GameManager.Instance.currentPhase == GameManager.GamePhase.Won || GameManager.Instance.currentPhase == GameManager.GamePhase.GameOver)
        {
	        // The level is recognised by exact scene name.
	        if (MySceneLoader.loadedLevelName() == "tutorial")
	        {
		        // tutorialExceptionDone latches, so the buttons are switched and MuteSelect is
		        // called on the first child only once per scene, not on every frame of the end
		        // screen.
		        if (GameManager.Instance.currentPhase == GameManager.GamePhase.Won && !tutorialExceptionDone)
		        {
			        MyDebug.Log("Itsa win");
			        tutorialExceptionDone = true;
			        tutorialLoseButton.SetActive(false);
			        tutorialWinButton.SetActive(true);
			        tutorialWinButton.transform.GetChild(0).gameObject.GetComponent<ButtonScriptCS>().MuteSelect();
		        }
		        else if (GameManager.Instance.currentPhase == GameManager.GamePhase.GameOver && !tutorialExceptionDone)
		        {
			        MyDebug.Log("Itsa lose");
			        tutorialExceptionDone = true;
			        tutorialWinButton.SetActive(false);
			        tutorialLoseButton.SetActive(true);
			        tutorialLoseButton.transform.GetChild(0).gameObject.GetComponent<ButtonScriptCS>().MuteSelect();
		        }
	        }

	        // notificationDone keeps the alert text set and shown once, after nextLevelNowUnlocked
	        // first reports true.
	        if (!notificationDone)
	        {
		        if (GameManager.Instance.nextLevelNowUnlocked())
		        {
			        notificationDone = true;
			        MyDebug.Log("NEXT LEVEL UNLOCKED");
			        if (unlockAlert != null)
			        {
				        if(unlockAlert.GetComponent<TextMesh>() != null)unlockAlert.GetComponent<TextMesh>().text = ("NEXT LEVEL\nUNLOCKED!");
				        unlockAlert.SetActive(true);
			        }
		        }
	        }

	        // Steam-related controls appear only when Steam is ready and the level is not the
	        // tutorial.
	        steamStuff.SetActive(GameManager.Instance.isSteamReady() && !GameManager.Instance.isTutorial());
	        
	        gameOverPhaseTwo.SetActive(true);
        }
        else
        {
	        gameOverPhaseTwo.SetActive(false);
        }
        
        // Escape and Start always request Pause. Gamepad Cancel does so only while the game is
        // already paused.
        if (Input.GetKeyDown(KeyCode.Escape) || GamepadManager.Instance.StartButton() ||
        (GameManager.Instance.getPauseStatus() && GamepadManager.Instance.Cancel()))
        {
	        if (!GameManager.Instance.isPhotoMode())GameManager.Instance.Pause();
        }
        
        
        // Photo mode hides the pause menu even while the game is paused.
        pauseMenu.SetActive(GameManager.Instance.isPaused && !GameManager.Instance.isPhotoMode());
        
        // Both signs are hidden while paused or after game over, and otherwise follow the warned
        // and prohibited flags.
        varoitusmerkki.SetActive(!GameManager.Instance.isPaused && !GameManager.Instance.isGameOver() && GameManager.Instance.isWarned());
        
        kieltomerkki.SetActive(!GameManager.Instance.isPaused && !GameManager.Instance.isGameOver() && GameManager.Instance.isProhibited());
    }
}
