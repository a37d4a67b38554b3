/*
 * Runs short VHS glitch transitions on a camera. Vaihto or Snadi pick a random line offset and
 * extra duration and start the timer. Update animates tape noise and screen lines while the timer
 * runs, and Reset restores the resting values once timer exceeds transitionTime plus randomTime.
 * The VideoFX preference, defaulting to true, sets poisPaalta, which stops animation and switches
 * the vignette; debugDisable makes every method return early.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class CameraTransition : MonoBehaviour {

	public Camera myCam;
	public postVHSPro myPostVHS;
	public VignetteAndChromaticAberration myVignet;

	float timer;
	float randomTime;
	bool vaihto;
	
	public bool debugDisable = false;
	bool poisPaalta;

	float screenLinesStartValue = 240f;
	float screenLinesEndValue = 24f;
	float animSpeed = 15f;
	float transitionTime = 0.3f;
	float randomLines = 0.3f;

	void Start()
	{

		if( debugDisable )
		{
			return;
		}

		// Writes a default so the first run has VideoFX on.
		if( !PlayerPrefs.HasKey( "VideoFX" ) )
		{
			PlayerPrefsX.SetBool( "VideoFX", true );
		}

		poisPaalta = !PlayerPrefsX.GetBool( "VideoFX" );

		if( myPostVHS != null )
		{
			// The inspector line count becomes the resting value Reset restores and the upper
			// clamp in Animate.
			screenLinesStartValue = myPostVHS.screenLinesNum;
			myPostVHS.tapeNoiseOn = false;
			myPostVHS.bleedOn = false;
		}

		Reset();

		Activate( PlayerPrefsX.GetBool("VideoFX" ) );

		if( myPostVHS != null )
		{
			myPostVHS.signalTweakOn = true;
		}
	}

	// Update is called once per frame
	void Update()
	{
		if( debugDisable )
		{
			return;
		}

		if( poisPaalta )
		{
			return;
		}

		if( vaihto )
		{
			Animate();
			timer += Time.deltaTime;
		}

		// The timer stays 0 while idle, so Reset fires only after a transition starts; with
		// transitionTime 0.3, Snadi gives 0.15–0.3 s and Vaihto 0.15–0.75 s.
		if( timer > ( transitionTime + randomTime ) )
		{
			Reset();
		}

	}

	private void Activate( bool aktiivinen )
	{
		if( debugDisable )
		{
			return;
		}
		// Turning effects off snaps back to resting values; signal noise and tweak are switched on
		// either way.
		poisPaalta = !aktiivinen;
		if( poisPaalta )
		{
			Reset();
		}

		if( myPostVHS != null )
		{
			myPostVHS.signalNoiseOn = true;
			myPostVHS.signalTweakOn = true;
		}

		if( myVignet != null )
		{
			myVignet.enabled = aktiivinen;
		}
	}

	private void Animate()
	{
		if( debugDisable )
		{
			return;
		}
		if( poisPaalta || !myPostVHS )
		{
			return;
		}

		// Tape noise eases from the 0.64 that Reset leaves toward 0.1 and stays within 0.1–0.64.
		myPostVHS.tapeNoiseAmount = Mathf.Lerp( myPostVHS.tapeNoiseAmount, 0.1f, Time.deltaTime * animSpeed );
		myPostVHS.tapeNoiseAmount = Mathf.Clamp( myPostVHS.tapeNoiseAmount, 0.1f, 0.64f );

		// For the first half of transitionTime, lines ease toward 24 plus randomLines, then back
		// toward the start value; the clamp keeps them between 24 and the start value, so a
		// negative offset bottoms out at 24.
		if( timer < ( transitionTime / 2f ) )
		{
			myPostVHS.screenLinesNum = Mathf.Lerp( myPostVHS.screenLinesNum, screenLinesEndValue + randomLines, Time.deltaTime * animSpeed );
		}
		else
		{
			myPostVHS.screenLinesNum = Mathf.Lerp( myPostVHS.screenLinesNum, screenLinesStartValue, Time.deltaTime * animSpeed );
		}
		myPostVHS.screenLinesNum = Mathf.Clamp( myPostVHS.screenLinesNum, screenLinesEndValue, screenLinesStartValue );

	}

	private void Vaihto()
	{
		if( debugDisable )
		{
			return;
		}
		if( poisPaalta )
		{
			return;
		}

		if( myPostVHS )
		{
			myPostVHS.enabled = true;
			myPostVHS.tapeNoiseOn = true;
		}
		randomLines = Random.Range( -( screenLinesEndValue / 2f ), ( screenLinesStartValue - screenLinesEndValue ) );
		randomTime = Random.Range( -( transitionTime / 2f ), transitionTime + transitionTime / 2f );
		timer = 0f;
		vaihto = true;
	}

	private void Snadi()
	{
		if( debugDisable )
		{
			return;
		}
		if( poisPaalta )
		{
			return;
		}

		// This gives an offset of 0..216 and extra time of -0.15..0, so the glitch is never longer
		// than transitionTime.
		randomLines = Random.Range( 0f, ( screenLinesStartValue - screenLinesEndValue ) );
		randomTime = Random.Range( -transitionTime / 2f, 0f );
		timer = 0f;
		vaihto = true;
	}


	private void Reset()
	{
		if( debugDisable )
		{
			return;
		}

		timer = 0f;
		vaihto = false;

		if( myPostVHS )
		{
			myPostVHS.tapeNoiseAmount = 0.64f;
			myPostVHS.tapeNoiseOn = false;
			myPostVHS.screenLinesNum = screenLinesStartValue;
			myPostVHS.signalTweakOn = true;
		}
	}
}
