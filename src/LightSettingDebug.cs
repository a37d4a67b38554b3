/*
 * Each frame sets every listed light to the "CarLights" value read through PlayerPrefsX.
 */
using UnityEngine;

public class LightSettingDebug : MonoBehaviour {
	public Light[] lights;

	void Start(){
	}

	void Update(){
		if (lights == null || lights.Length < 1) {
			return;
		}
		foreach (Light l in lights) {
			l.enabled = PlayerPrefsX.GetBool("CarLights");
		}
	}
}
