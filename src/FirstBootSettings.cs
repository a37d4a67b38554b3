/*
 * Writes default settings to PlayerPrefs only for keys not yet stored, so values the player has
 * changed survive later launches, then saves them.
 */
using UnityEngine;

public class FirstBootSettings : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
		// Every effect and display toggle defaults to on through PlayerPrefsX.SetBool.
		if(!PlayerPrefs.HasKey("CompassToggle"))
			PlayerPrefsX.SetBool("CompassToggle", true);
		
		if(!PlayerPrefs.HasKey("VideoFX"))
			PlayerPrefsX.SetBool("VideoFX", true);
		
		if(!PlayerPrefs.HasKey("TiltShift"))
			PlayerPrefsX.SetBool("TiltShift", true);
		
		if(!PlayerPrefs.HasKey("DepthBlur"))
			PlayerPrefsX.SetBool("DepthBlur", true);
		
		if(!PlayerPrefs.HasKey("Bloom"))
			PlayerPrefsX.SetBool("Bloom", true);
		
		if(!PlayerPrefs.HasKey("MotionBlur"))
			PlayerPrefsX.SetBool("MotionBlur", true);
		
		if(!PlayerPrefs.HasKey("AmbientOcclusion"))
			PlayerPrefsX.SetBool("AmbientOcclusion", true);
		
		if(!PlayerPrefs.HasKey("ChromaticAberration"))
			PlayerPrefsX.SetBool("ChromaticAberration", true);
		
		if(!PlayerPrefs.HasKey("Noise"))
			PlayerPrefsX.SetBool("Noise", true);
		
		if(!PlayerPrefs.HasKey("Vignette"))
			PlayerPrefsX.SetBool("Vignette", true);
		
		if(!PlayerPrefs.HasKey("CRTBlur"))
			PlayerPrefsX.SetBool("CRTBlur", true);
		
		if(!PlayerPrefs.HasKey("Weather"))
			PlayerPrefsX.SetBool("Weather", true);
		
		if(!PlayerPrefs.HasKey("CarLights"))
			PlayerPrefsX.SetBool("CarLights", true);
		
		if(!PlayerPrefs.HasKey("previousTrophyLevel"))
			PlayerPrefs.SetInt("previousTrophyLevel", 1);
		
		if(!PlayerPrefs.HasKey("AmbientVolume"))
			PlayerPrefs.SetInt("AmbientVolume", 6);
		
		// The level is also reset to tutorial when the key exists but holds an empty string.
		if(!PlayerPrefs.HasKey("CurrentLevel") || PlayerPrefs.GetString("CurrentLevel").Length < 1)
			PlayerPrefs.SetString("CurrentLevel", "tutorial");
		
		// Save writes the defaults to disk at once, without waiting for the application to quit.
		PlayerPrefs.Save();
	}
}
