/*
 * Pulses the postVHSPro tape noise and screen-line count every frame from a ping-pong value. Start
 * records the starting line count, turns tape noise off and turns signal tweak on. Reset puts the
 * resting noise, line and tweak values back.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class CameraAnimTest : MonoBehaviour {

	public postVHSPro myPostVHS;

	float timer;
	float randomTime;
	bool vaihto;
	bool poisPaalta;
	float anim;
	public float animTime = 0.5f;

	float screenLinesStartValue = 240f;
	float screenLinesEndValue = 24f;
	float animSpeed = 15f;
	float transitionTime = 0.3f;
	float randomLines = 0.3f;

	void Start()
	{

		if( myPostVHS != null )
		{
			screenLinesStartValue = myPostVHS.screenLinesNum;
			myPostVHS.tapeNoiseOn = false;
		}

		myPostVHS.signalTweakOn = true;
	}
	void Update()
	{
		Animate();
	}

	private void Animate()
	{
		anim = Mathf.PingPong( Time.time, animTime );

		if( myPostVHS )
		{
			myPostVHS.tapeNoiseAmount = anim;
		}

		if( myPostVHS )
		{
			myPostVHS.screenLinesNum = anim * screenLinesEndValue;
		}
		
	}

	private void Reset()
	{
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
