/*
 * A singleton that persists across scenes and, every frame, sets the postVHSPro bleed and signal
 * noise from the CRTBlur preference.
 */
using UnityEngine;

public class FXCamera : MonoBehaviour {

	public postVHSPro myPostVHS;
		
	public static FXCamera Instance = null;

	public void Awake()
	{
		// The first instance becomes Instance; any later one destroys its own GameObject.
		if( Instance == null )
		{
			Instance = this;
		}
		else if( Instance != this )
		{
			Destroy( gameObject );
		}
		DontDestroyOnLoad( gameObject );
	}

	// Update is called once per frame
	void Update () 
	{
		if( myPostVHS != null )
		{
			bool enable = PlayerPrefsX.GetBool("CRTBlur");
			myPostVHS.bleedOn = enable;
			myPostVHS.signalNoiseOn = enable;
		}
	}
}
